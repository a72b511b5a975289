/// <summary>
/// In every non-default member, the low byte equals the bit count in its name; for example, Rgb24
/// is 0x100318, whose low byte 0x18 is 24.
/// </summary>
internal enum PixelFormat2 : int
{
    Default = 0,
    BlackWhite = 257,
    Gray2 = 258,
    Gray4 = 260,
    Gray8 = 264,
    Gray16 = 524560,
    Indexed1 = 66049,
    Indexed2 = 66050,
    Indexed4 = 66052,
    Indexed8 = 66056,
    Rgb24 = 1049368,
    Bgra32 = 131872,
    Pbgra32 = 394016,
    Rgb48 = 1573680,
    Rgba64 = 1704768,
    Prgba64 = 1966912,
    Cmyk32 = 1056,
}
