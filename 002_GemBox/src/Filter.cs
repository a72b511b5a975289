/// <summary>
/// Sixteen blend modes numbered 0 to 15, where Normal is the zero default and Luminosity is the
/// last value.
/// </summary>
internal enum Filter : int
{
    Normal = 0,
    Multiply = 1,
    Screen = 2,
    Darken = 3,
    Lighten = 4,
    ColorDodge = 5,
    ColorBurn = 6,
    HardLight = 7,
    SoftLight = 8,
    Overlay = 9,
    Difference = 10,
    Exclusion = 11,
    Hue = 12,
    Saturation = 13,
    Color = 14,
    Luminosity = 15,
}
