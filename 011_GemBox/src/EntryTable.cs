/// <summary>
/// Reads, at stream position b, a 16-bit count followed by that many 16-bit offsets, then parses
/// one TableDirectory at each offset measured from b. A count of zero gives an empty table.
/// </summary>
internal sealed class EntryTable {
    private readonly TableDirectory[] entries;

    private EntryTable(TableDirectory[] a) {
        entries = a;
    }

    public TableDirectory[] GetEntries() {
        return entries;
    }

    public static EntryTable ReadEntries(BinaryStreamReader a, long b) {
        a.Seek(b, System.IO.SeekOrigin.Begin);
        ushort count = a.ReadUInt16();
        PooledBuffer2<ushort> buffer = new PooledBuffer2<ushort>(count);
        try {
            System.Span<ushort> offsets = buffer.GetSpan();
            a.ReadUInt16Array(offsets);
            TableDirectory[] tables = new TableDirectory[count];
            for (int c = 0; c < tables.Length; c++) {
                // Offsets are relative to b: for example, b = 100 and offset 12 read a directory
                // at 112.
                tables[c] = TableDirectory.Read(a, b + offsets[c]);
            }
            return new EntryTable(tables);
        } finally {
            // Releases the pooled offset buffer even when a read throws.
            buffer.Release();
        }
    }
}
