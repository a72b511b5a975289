/// <summary>
/// Byte-backed PNG colour types; values 1 and 5 are unused, and the numbers equal those of
/// PixelColorType.
/// </summary>
internal enum ColorType : byte
{
    Greyscale = 0,
    Truecolor = 2,
    Indexed = 3,
    GreyscaleWithAlpha = 4,
    TruecolorWithAlpha = 6,
}
