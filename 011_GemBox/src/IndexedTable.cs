/*
 * Reads a table of glyph ids and glyph records from a given offset and keeps both arrays.
 */
using System.IO;

internal sealed class IndexedTable {
    private readonly ushort[] glyphIds;
    private readonly GlyphRecord[] records;
    private IndexedTable(ushort[] ids, GlyphRecord[] recordList) {
        glyphIds = ids;
        records = recordList;
    }
    public ushort[] GetGlyphIds() {
        return glyphIds;
    }
    public GlyphRecord[] GetRecords() {
        return records;
    }
    /// <summary>
    /// Seeks to offset from the start and reads the two ushort counts before either array, because
    /// both arrays follow them. nna is passed one less than the id count, and GlyphRecord.ajmg
    /// reads recordCount records.
    /// </summary>
    public static IndexedTable ReadTable(BinaryFontReader reader, long offset) {
        reader.nmn(offset, SeekOrigin.Begin);
        ushort idCount = reader.nmy();
        ushort recordCount = reader.nmy();
        ushort[] ids = reader.nna(idCount - 1);
        GlyphRecord[] recordList = GlyphRecord.ajmg(reader, recordCount);
        return new IndexedTable(ids, recordList);
    }
}
