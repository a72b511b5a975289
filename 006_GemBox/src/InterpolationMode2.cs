/// <summary>
/// Interpolation modes.
/// </summary>
internal enum InterpolationMode2
{
    /// <summary>
    /// Unknown is 0, so an unset mode is neither bicubic nor bilinear.
    /// </summary>
    Unknown = 0,
    Bicubic = 1,
    Bilinear = 2
}
