/// <summary>
/// Source of a paint colour.
/// </summary>
internal interface IPaintSource2
{
    /// <summary>
    /// No context is passed in, so the source alone decides the colour.
    /// </summary>
    PaletteColor GetPaint();
}
