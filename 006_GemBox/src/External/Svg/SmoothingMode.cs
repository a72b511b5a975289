namespace External.Svg;

/// <summary>
/// Rendering quality
/// </summary>
internal enum SmoothingMode
{
    /// <summary>
    /// Invalid mode
    /// </summary>
    Invalid = -1,
    /// <summary>
    /// No anti aliasing
    /// </summary>
    Default,
    /// <summary>
    /// No anti aliasing; favors speed over quality
    /// </summary>
    HighSpeed,
    /// <summary>
    /// Anti aliasing; favors quality over speed
    /// </summary>
    HighQuality,
    /// <summary>
    /// None and AntiAlias have no explicit values, so None is 3 and AntiAlias is 4, counting on
    /// from HighQuality.
    /// </summary>
    None,
    AntiAlias
}
