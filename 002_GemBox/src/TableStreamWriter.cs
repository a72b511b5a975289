/// <summary>
/// Writes a glyph table by setting bdox's position to Word2 of bdow, then passing the offsets
/// array, that stream and the writer to GlyphTable's __nd4e97f000d0a79a4b0a48f39, which also
/// supplies the checksum.
/// </summary>
internal sealed class TableStreamWriter : giq {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GlyphTable glyphTable;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Array offsets;

    public TableStreamWriter(GlyphTable glyphTable, System.Array offsets, Quad range, System.IO.Stream stream) : base(range, stream)
    {
        this.glyphTable = glyphTable;
        this.offsets = offsets;
    }

    internal override uint WriteTable(PackedWriter writer, out System.Nullable<uint> checksum)
    {
        bdox.Position = (long)bdow.Word2;
        return glyphTable.__nd4e97f000d0a79a4b0a48f39(offsets, bdox, writer, out checksum);
    }
}
