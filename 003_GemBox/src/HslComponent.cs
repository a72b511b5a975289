/// <summary>
/// Selects one HSL-related quantity: luminance, saturation or maximum chroma.
/// </summary>
internal enum HslComponent
{
    Luminance = 0,
    Saturation = 1,
    MaxChroma = 2
}
