/// <summary>
/// Rate-distortion optimization levels 0 to 3, from none to trellis-all.
/// </summary>
internal enum RateDistortionMode
{
    RdOptNone = 0,
    RdOptBasic = 1,
    RdOptTrellis = 2,
    RdOptTrellisAll = 3,
}
