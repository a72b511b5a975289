/// <summary>
/// Holds an id and two glyph substitution records parsed from a ByteReader, each record read with
/// its own Sequence.
/// </summary>
internal readonly struct EntryPair {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort id;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GlyphSubstitution first;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GlyphSubstitution second;
    public EntryPair(ByteReader reader, Sequence firstSequence, Sequence secondSequence) {
        // The id is read first and the two records follow in order, so the reader must be
        // positioned at the id when the constructor runs.
        id = reader.lar();
        first = new GlyphSubstitution(reader, firstSequence);
        second = new GlyphSubstitution(reader, secondSequence);
    }
    public ushort GetId() {
        return id;
    }
    public GlyphSubstitution GetFirst() {
        return first;
    }
    public GlyphSubstitution GetSecond() {
        return second;
    }
}
