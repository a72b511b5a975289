internal sealed class IndexTable2 {
    private ushort[] indexValues;

    public ushort[] GetIndexValues() {
        return indexValues;
    }

    internal void SetIndexValues(ushort[] a) {
        indexValues = a;
    }

    /// <summary>
    /// Seeks to the absolute offset, reads a 16-bit big-endian count, then reads exactly that many
    /// 16-bit values. A count of zero yields an empty array.
    /// </summary>
    public static IndexTable2 Read(BigEndianReader a, long b) {
        a.SeekTo(b, System.IO.SeekOrigin.Begin);
        ushort num = a.ReadEnumUInt16();
        IndexTable2 table = new IndexTable2();
        table.SetIndexValues(a.ReadUInt16Array(num));
        return table;
    }
}
