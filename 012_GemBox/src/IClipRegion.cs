/// <summary>
/// Declares per-index outline transforms, forward and inverse offsets, and a point containment
/// test.
/// </summary>
internal interface IClipRegion : IRegionQuery, IRasterSource
{
    GlyphOutline2 Transform(int index, GlyphOutline2 outline);
    int Offset(int index, int start, int length);
    int InverseOffset(int index, int start, int length);
    bool Contains2(int x, int y);
}
