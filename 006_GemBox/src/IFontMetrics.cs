/// <summary>
/// Font metrics.
/// </summary>
internal interface IFontMetrics : IIndexMapper2, IEquatableStructure, IPixelGrid
{
    Edge[] GetEdges(int start, int count);

    Edge[] GetGlyphRuns(int start, int count);

    /// <summary>
    /// Advance width is looked up for a glyph at a given size, and kerning below takes a left and a
    /// right value.
    /// </summary>
    int GetAdvanceWidth(int glyph, int size);

    int GetKerning(int left, int right);
}
