/// <summary>Prediction mode for a block.</summary>
internal enum PredictionMode
{
	/// <summary>DC prediction.</summary>
	DcPrediction,
	/// <summary>True motion prediction.</summary>
	TrueMotion,
	/// <summary>Vertical prediction.</summary>
	VPrediction,
	/// <summary>Horizontal prediction.</summary>
	HPrediction
}
