/// <summary>
/// Holds 16-bit values read big-endian from a stream: Read seeks to an absolute offset, reads a
/// 16-bit count, then reads that many values into a new table.
/// </summary>
internal sealed class IndexTable2 {
    private ushort[] indexValues;

    public ushort[] GetIndexValues() {
        return indexValues;
    }

    internal void SetIndexValues(ushort[] values) {
        indexValues = values;
    }

    public static IndexTable2 Read(BigEndianReader reader, long offset) {
        reader.SeekTo(offset, System.IO.SeekOrigin.Begin);
        ushort count = reader.ReadEnumUInt16();
        IndexTable2 table = new IndexTable2();
        table.SetIndexValues(reader.ReadUInt16Array(count));
        return table;
    }
}
