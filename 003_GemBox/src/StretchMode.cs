/// <summary>
/// Stretch modes numbered 1 to 4; zero has no member.
/// </summary>
internal enum StretchMode
{
    BLACKONWHITE = 1,
    WHITEONBLACK = 2,
    COLORONCOLOR = 3,
    HALFTONE = 4,
}
