/// <summary>
/// Specifies the histogram kind.
/// </summary>
internal enum HistogramKind : byte
{
	/// <summary>
	/// Each even value is followed by its Pred variant, for example HistoRed 4 and HistoRedPred 5.
	/// </summary>
	HistoAlpha = 0,
	HistoAlphaPred = 1,
	HistoGreen = 2,
	HistoGreenPred = 3,
	HistoRed = 4,
	HistoRedPred = 5,
	HistoBlue = 6,
	HistoBluePred = 7,
	HistoRedSubGreen = 8,
	HistoRedPredSubGreen = 9,
	HistoBlueSubGreen = 10,
	HistoBluePredSubGreen = 11,
	HistoPalette = 12,
	/// <summary>
	/// HistoTotal, 13, equals the number of kinds before it.
	/// </summary>
	HistoTotal = 13
}
