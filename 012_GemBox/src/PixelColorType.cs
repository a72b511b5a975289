/// <summary>
/// Byte-backed pixel colour types; values 1 and 5 are unused, and the numbers equal those of
/// ColorType.
/// </summary>
internal enum PixelColorType : byte
{
    Grayscale = 0,
    Rgb = 2,
    Palette = 3,
    GrayscaleWithAlpha = 4,
    RgbWithAlpha = 6,
}
