/// <summary>
/// Indexed glyph container that gives a count, an indexer and a layout request, and edits entries
/// by position with a flag or a code.
/// </summary>
internal interface ContentBase
{
    int Count();
    LayoutRequest2 GetLayoutRequest();
    GlyphInfo2 this[int index] { get; }
    void InsertEntry(int index, ReferenceFlag flag);
    void SetEntry(int index, FourCharCode code);
    void ReplaceEntry(int index, FourCharCode code);
}
