/// <summary>
/// Three color quantity choices; Luminance is the zero default.
/// </summary>
internal enum ColorMode
{
    Luminance = 0,
    Saturation = 1,
    MaxChroma = 2,
}
