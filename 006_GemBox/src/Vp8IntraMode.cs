/// <summary>
/// VP8 intra prediction modes: DC, TrueMotion, vertical and horizontal, with fixed values 0 to 3.
/// </summary>
internal enum Vp8IntraMode
{
	DcPrediction = 0,
	TrueMotion = 1,
	VPrediction = 2,
	HPrediction = 3
}
