/// <summary>
/// Reads up to two glyphs at offsets relative to a base position once, at construction, and holds
/// them for later lookup; a zero offset leaves that link null.
/// </summary>
internal sealed class RecordLinks
{
    private readonly Glyph firstLink;
    private readonly Glyph secondLink;

    public RecordLinks(ByteReader reader, long baseOffset, GlyphSizePair offsets)
    {
        // The major offset locates the first glyph, added to baseOffset.
        firstLink = offsets.GetMajor() != 0 ? Glyph.Read(reader, baseOffset + offsets.GetMajor()) : null;
        secondLink = offsets.GetMinor() != 0 ? Glyph.Read(reader, baseOffset + offsets.GetMinor()) : null;
    }

    /// <summary>
    /// Returns null when no first link was read.
    /// </summary>
    public Glyph GetFirstLink()
    {
        return firstLink;
    }

    public Glyph GetSecondLink()
    {
        return secondLink;
    }
}
