/*
 * Maps code points to glyph ids with a byte array indexed directly by the code point, so coverage
 * is every index from zero to the array length. ReadSubtables reads one shared array from the
 * reader and yields one table per source entry, each with its own header and id.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ByteLookupTable : CmapSubtableBase
{
    private readonly ushort firstGlyphId;

    private readonly byte[] values;

    public ByteLookupTable(ushort firstGlyphId, FontHeader header, ushort id, byte[] values) : base(header, id, 0)
    {
        this.firstGlyphId = firstGlyphId;
        this.values = values;
    }

    public ushort GetFirstGlyphId() => firstGlyphId;

    public byte[] GetValues() => values;

    public override bool TryGetGlyph(CodePointSource source, out ushort glyph)
    {
        int index = source.GetCodePoint();
        // Code points at or past the array length yield glyph 0 and false.
        if (index >= GetValues().Length)
        {
            glyph = 0;
            return false;
        }

        glyph = GetValues()[index];
        return true;
    }

    public override IEnumerable<int> GetCoverage() => Enumerable.Range(0, GetValues().Length);

    public static IEnumerable<ByteLookupTable> ReadSubtables(IEnumerable<SourceEntry> entries, BigEndianReader reader)
    {
        ushort size = reader.ReadUInt16();
        ushort firstGlyphId = reader.ReadUInt16();
        // The size counts six header bytes before the values, so a size of 262 leaves 256 glyph
        // bytes.
        int length = size - 6;
        byte[] values = reader.ReadBytes(length);
        foreach (SourceEntry entry in entries)
        {
            yield return new ByteLookupTable(firstGlyphId, entry.GetHeader(), entry.GetId(), values);
        }
    }
}
