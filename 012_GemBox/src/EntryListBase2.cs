/// <summary>
/// Indexed GlyphPosition list with a count and an owning Context, and per-index modifiers and tag
/// flags per MatchScope.
/// </summary>
internal interface EntryListBase2
{
    int Count();

    Context Owner();

    GlyphPosition this[int index]
    {
        get;
    }

    void SetModifier(
        int index,
        FrameModifier modifier
    );

    void SetTagFlag(
        int index,
        MatchScope scope
    );

    void ClearTagFlag(
        int index,
        MatchScope scope
    );
}
