/// <summary>
/// PNG color type codes stored as a byte; values 1 and 5 have no member.
/// </summary>
internal enum ColorType : byte
{
    Greyscale = 0,
    Truecolor = 2,
    Indexed = 3,
    GreyscaleWithAlpha = 4,
    TruecolorWithAlpha = 6
}
