/// <summary>
/// Reads a table that lists 16-bit offsets, relative to the table's own start, to a sequence of
/// IndexedTables, and keeps the tables in that order.
/// </summary>
internal sealed class ValueRecord2 {
    private readonly IndexedTable[] tables;
    private ValueRecord2(IndexedTable[] tables) {
        this.tables = tables;
    }
    public IndexedTable[] GetTables() {
        return tables;
    }
    public static ValueRecord2 Read(BigEndianReader reader, long offset) {
        reader.Seek(offset, System.IO.SeekOrigin.Begin);
        int i;
        IndexedTable[] items;
        ushort count = reader.ReadUInt16();
        System.Span<ushort> offsets;
        ValueRecord2 result;
        // All offsets are read into the pooled buffer before any table is read, and the buffer is
        // disposed even if reading a table throws.
        PooledBuffer4<ushort> buffer = new PooledBuffer4<ushort>(count);
        try {
            offsets = buffer.GetSpan();
            reader.ReadUInt16Array(offsets);
            items = new IndexedTable[count];
            for (i = 0; i < items.Length; i++) {
                // Each offset is added to the record's start, so a record at 100 with an entry of
                // 8 reads its table at 108; a count of zero gives an empty array.
                items[i] = IndexedTable.Read(reader, offset + offsets[i]);
            }
            result = new ValueRecord2(items);
        } finally {
            buffer.Dispose();
        }
        return result;
    }
}
