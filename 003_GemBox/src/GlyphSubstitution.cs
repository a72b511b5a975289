/// <summary>
/// Reads a table of glyph sets from a byte stream and replaces one glyph with the first glyph of
/// the set that an index map assigns to it. Load reads two header values and an array of offsets.
/// It then seeks to each offset, relative to basePos, to read a length-prefixed glyph array, and
/// finally reads the index map at basePos plus the first header value. TrySubstitute changes only
/// the glyph at position start, and returns false whenever it leaves that glyph as it was.
/// </summary>
internal sealed class GlyphSubstitution : LookupSubtable
{
    public static GlyphSubstitution Load(ByteReader reader, long basePos, LookupFlags formSet)
    {
        ushort isSize = reader.ReadUShort();
        ushort glyphCount = reader.ReadUInt16();
        // The offset array comes from a pooled buffer, and the finally block returns it even when
        // a read or seek throws part way through.
        PooledBuffer<ushort> offsetBuffer = new(glyphCount);

        try
        {
            var rgOffset = offsetBuffer.GetSpan();
            reader.ReadUInt16Array(rgOffset);
            GlyphSet[] entries = new GlyphSet[glyphCount];

            for (int i = 0; i < entries.Length; i++)
            {
                // Offsets count from basePos, not from the current position, so every set is read
                // after an absolute seek. For example, with basePos 1000 and offset 40, the read
                // starts at 1040.
                reader.Seek(basePos + rgOffset[i], SeekOrigin.Begin);
                ushort glyphSize = reader.ReadUInt16();
                entries[i] = new(reader.ReadUInt16Array(glyphSize));
            }

            // The index map starts at basePos plus the first header value, so the order of reading
            // is free of wherever the last glyph set ended.
            ItemLoader indexMap = ItemLoader.ReadItem(reader, basePos + isSize);
            return new(entries, indexMap, formSet);
        }
        finally
        {
            offsetBuffer.Dispose();
        }
    }

    internal readonly struct GlyphSet(ushort[] isetBlocks)
    {
        public ushort[] GetGlyphs()
            => isetBlocks;
    }

    private readonly GlyphSet[] entries;
    private readonly ItemLoader indexMap;

    private GlyphSubstitution(GlyphSet[] entries, ItemLoader indexMap, LookupFlags formSet) : base(formSet)
    {
        this.entries = entries;
        this.indexMap = indexMap;
    }

    public override bool TrySubstitute(SheetDataBase glyph, MatchState action,
        RuleCollection shapingTable, FourCharTag lookup, int start, int end)
    {
        ushort glyphIndex = shapingTable[start].GetGlyphId();

        // Glyph id 0 is never substituted.
        if (glyphIndex == 0)
            return false;

        // An index of -1, or one at or beyond the number of sets, means the glyph has no set, and
        // nothing is replaced.
        int index = indexMap.Load(glyphIndex);

        if (index > -1 && index < entries.Length)
        {
            ushort[] glyphs = entries[index].GetGlyphs();

            // An empty set also leaves the glyph unchanged. Otherwise only the set's first glyph
            // is used, and the rest are ignored.
            if (glyphs.Length > 0)
            {
                shapingTable.SetCode(start, glyphs[0]);
                return true;
            }
        }

        return false;
    }
}
