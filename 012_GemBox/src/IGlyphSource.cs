/// <summary>
/// Glyph source that joins metric, raster and region queries with glyph and cluster lookups and
/// counts over start–end ranges.
/// </summary>
internal interface IGlyphSource
    : IMetrics,
      IRasterSource,
      IRegionQuery
{
    GlyphInfo[] GetGlyphs(
        int start,
        int end
    );

    GlyphInfo[] GetClusterGlyphs(
        int start,
        int end
    );

    int GetGlyphCount(
        int start,
        int end
    );

    int GetClusterCount(
        int start,
        int end
    );
}
