/// <summary>
/// Selects the luminance or chrominance channel; Luminance is 0, the default.
/// </summary>
internal enum ColorChannel
{
    Luminance,
    Chrominance,
}
