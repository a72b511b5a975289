/// <summary>
/// Serializes a font table built from two parallel arrays, a key array and a delta array at least
/// as long, and can cut both to a length. BuildTable writes each key with the delta at the same
/// position, then the deltas that have no key. Subsetting returns a clone and ignores the glyph
/// set.
/// </summary>
internal sealed class KeyValueTable : FontTable {
    internal static FontTable Create() {
        return new KeyValueTable();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override uint GetTag() {
        return 1752003704u;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override bool __ncce22eae29aa3320fb377785() {
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override System.Collections.Generic.IEnumerable<uint> GetDependencyTags() {
        yield return 1751672161u;
        yield return 1835104368u;
    }

    internal override uint BuildTable(PackedWriter a, out uint? b) {
        ushort[]     keys = Keys.ajkv;
        short[]     deltas = Deltas.aogz;
        // Sizes the output before writing: four bytes per key/delta pair plus two per extra delta,
        // so 3 keys and 5 deltas give 12 + 4 = 16 bytes.
        a.SetLength((uint)((keys.Length << 2) + ((deltas.Length - keys.Length) << 1)));
        for (int i = 0; i < keys.Length; i++)
        {
            a.WriteUInt16(keys[i]);
            a.WriteInt16(deltas[i]);
        }
        for (int j = keys.Length; j < deltas.Length; j++)
        {
            a.WriteInt16(deltas[j]);
        }
        b = null;
        return a.GetLength();
    }

    internal override FontTable CreateSubset(System.Collections.Generic.ICollection<ushort> glyphs) {
        return CloneWithoutExtensions();
    }

    internal override void SubsetGlyphs(FontTable a, System.Collections.Generic.ICollection<ushort> b) {
    }

    /// <summary>
    /// Builds a new table whose arrays are cut to count. An array already no longer than count is
    /// reused as is, and Array.Resize copies into a fresh array, so this table's arrays stay
    /// unchanged.
    /// </summary>
    internal KeyValueTable Truncate(int count) {
        GlyphIndexTable2 keys = Keys;
        if (count < keys.ajkv.Length)
        {
            ushort[] array = keys.ajkv;
            System.Array.Resize(ref array, count);
            keys = new GlyphIndexTable2(array);
        }
        DeltaTable deltas = Deltas;
        if (count < deltas.aogz.Length)
        {
            short[] array2 = deltas.aogz;
            System.Array.Resize(ref array2, count);
            deltas = new DeltaTable(array2);
        }
        return new KeyValueTable
        {
            Keys = keys,
            Deltas = deltas
        };
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal GlyphIndexTable2 Keys;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal DeltaTable Deltas;
}
