/// <summary>
/// Reads a table at a given offset: a 16-bit count followed by that many TableRecord entries, each
/// built from the reader with the format and the table's start offset. A count of zero gives an
/// empty array.
/// </summary>
internal sealed class RecordTable5 {
    private readonly TableRecord[] records;

    public RecordTable5(ByteReader reader, long offset, ushort format) {
        reader.Seek(offset, System.IO.SeekOrigin.Begin);
        ushort count = reader.ReadUInt16();
        records = new TableRecord[(int)count];
        for (int index = 0; index < count; index++) {
            Records()[index] = new TableRecord(reader, format, offset);
        }
    }

    public TableRecord[] Records() {
        return records;
    }
}
