/// <summary>
/// Picks either the luminance part or the chrominance part of a color.
/// </summary>
internal enum ColorComponent
{
    Luminance,
    Chrominance
}
