/// <summary>
/// Byte-sized histogram kinds numbered 0 through 12. HistoTotal is 13, which equals the number of
/// members before it.
/// </summary>
internal enum HistogramType : byte
{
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
	HistoTotal = 13,
}
