/// <summary>
/// Byte-backed kinds with gaps at 1 and 5; casting those values gives unnamed members.
/// </summary>
internal enum BorderSpec : byte
{
    Grayscale = 0,
    Rgb = 2,
    Palette = 3,
    GrayscaleWithAlpha = 4,
    RgbWithAlpha = 6,
}
