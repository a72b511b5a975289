/// <summary>
/// Glyph coloring kinds; Fallback is zero and so the default, then Standard and ColrLayer.
/// </summary>
internal enum ColorGlyphType
{
    Fallback,
    Standard,
    ColrLayer
}
