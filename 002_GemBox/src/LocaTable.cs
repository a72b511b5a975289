/// <summary>
/// Font table that writes the arrays GlyphIndices.ajkv and GlyphOffsets.aogz into one block, and
/// reports a fixed tag and two dependency tags. BuildTable sets the writer length first, then
/// writes each index followed by the offset at the same position, then the offsets left over beyond
/// the index count. Subsetting returns a clone and ignores the glyph set.
/// </summary>
sealed class LocaTable : FontTable
{
    public LocaTable()
    {
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public sealed override uint GetTag()
    {
        return 0x766D7478U;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    protected sealed override bool __ncce22eae29aa3320fb377785() // true
    {
        return true;
    }

    internal sealed override uint BuildTable(PackedWriter writer, out uint? extra)
    {
        var indices = this.GlyphIndices.ajkv;
        var offsets = this.GlyphOffsets.aogz;
        // Each index-offset pair takes four bytes and each extra offset two. For example, 3
        // indices and 5 offsets give 3*4 + 2*2 = 16 bytes. offsets must have at least as many
        // entries as indices, because the first loop reads offsets[i] for every index.
        writer.SetLength(((uint)((indices.Length << 2) + ((offsets.Length - indices.Length) << 1))));
        for (var i = 0; i < indices.Length; i++)
        {
            writer.WriteUInt16(indices[i]);
            writer.WriteInt16(offsets[i]);
        }
        for (var j = indices.Length; j < offsets.Length; j++)
        {
            writer.WriteInt16(offsets[j]);
        }
        // No extra value is produced, and the returned length is whatever the writer reports after
        // all values are written.
        extra = null;
        return writer.GetLength();
    }

    internal sealed override FontTable CreateSubset(System.Collections.Generic.ICollection<ushort> glyphs)
    {
        // The glyph collection is not used; the subset is a clone of this table.
        return CloneWithoutExtensions();
    }

    internal sealed override void SubsetGlyphs(FontTable source, System.Collections.Generic.ICollection<ushort> glyphs)
    {
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal GlyphIndexTable2 GlyphIndices;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal DeltaTable GlyphOffsets;

    internal static FontTable Create()
    {
        return new LocaTable();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public sealed override System.Collections.Generic.IEnumerable<uint> GetDependencyTags()
    {
        yield return 0x76686561U;
        yield return 0x6D617870U;
    }
}
