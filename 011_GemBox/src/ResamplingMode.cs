/// <summary>
/// Three resampling modes with explicit values 0, 1 and 2; Global is the default.
/// </summary>
internal enum ResamplingMode
{
    Global                      = 0,
    AdaptiveTileInterpolation   = 1,
    AdaptiveSlidingWindow       = 2,
}
