/// <summary>Histogram component.</summary>
internal enum HistogramKind : byte
{
	/// <summary>Gets alpha values histogram.</summary>
	HistoAlpha,
	/// <summary>Gets alpha I/O distribution.</summary>
	HistoAlphaPred,
	/// <summary>Gets green component histogram values.</summary>
	HistoGreen,
	/// <summary>Gets green I/O distribution.</summary>
	HistoGreenPred,
	/// <summary>Gets red component histogram values.</summary>
	HistoRed,
	/// <summary>Gets red I/O distribution.</summary>
	HistoRedPred,
	/// <summary>Gets blue component histogram values.</summary>
	HistoBlue,
	/// <summary>Gets blue I/O distribution.</summary>
	HistoBluePred,
	/// <summary>Gets red - green component histogram values.</summary>
	HistoRedSubGreen,
	/// <summary>Gets red - green I/O distribution.</summary>
	HistoRedPredSubGreen,
	/// <summary>Gets blue - green component histogram values.</summary>
	HistoBlueSubGreen,
	/// <summary>Gets blue - green I/O distribution.</summary>
	HistoBluePredSubGreen,
	/// <summary>Gets palette histogram values.</summary>
	HistoPalette,
	/// <summary>Gets image histogram values.</summary>
	HistoTotal
}
