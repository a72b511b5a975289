/// <summary>
/// Sixteen colour blend modes; Normal comes first, so it is value 0.
/// </summary>
internal enum BlendMode
{
    Normal,
    Multiply,
    Screen,
    Darken,
    Lighten,
    ColorDodge,
    ColorBurn,
    HardLight,
    SoftLight,
    Overlay,
    Difference,
    Exclusion,
    Hue,
    Saturation,
    Color,
    Luminosity,
}
