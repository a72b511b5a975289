/// <summary>
/// Color interpretation codes stored as 16-bit values; the numbering skips 7 and includes two large
/// values, so they can't serve as a dense index.
/// </summary>
internal enum ImageCursor : ushort
{
    WhiteIsZero = 0,
    BlackIsZero = 1,
    Rgb = 2,
    PaletteColor = 3,
    TransparencyMask = 4,
    Separated = 5,
    YCbCr = 6,
    CieLab = 8,
    IccLab = 9,
    ItuLab = 10,
    ColorFilterArray = 32803,
    LinearRaw = 34892,
}
