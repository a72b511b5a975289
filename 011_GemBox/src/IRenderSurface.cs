/// <summary>
/// Adds a glyph count, units-per-em and a segment factory taking a start and a length to
/// IGraphicsContext2.
/// </summary>
internal interface IRenderSurface : IGraphicsContext2
{
    int GetGlyphCount();

    int GetUnitsPerEm();

    InterpolationMode CreateSegment(int start, int length);
}
