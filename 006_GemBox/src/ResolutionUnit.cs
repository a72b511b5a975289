/// <summary>
/// Resolution units.
/// </summary>
internal enum ResolutionUnit : byte
{
    /// <summary>
    /// Byte-backed. At 0 the values give only a ratio, not a physical density.
    /// </summary>
    AspectRatio = 0,
    PixelsPerInch = 1,
    PixelsPerCentimeter = 2,
    PixelsPerMeter = 3
}
