/// <summary>
/// Splits a region of a byte stream into fixed 4-byte records and decodes each one into an id, a
/// level and a kind. The constructor runs ReadRecords at once, so the list and the count are ready
/// when construction returns. The public index getters and the private byte-array overloads used by
/// ToString read the same layout: the id is the low 16 bits of the 32-bit value read from bytes 0
/// to 3, and the level and kind are bytes 2 and 3 as they stand.
/// </summary>
internal sealed class FixedRecordTable : BinaryRecordTableBase {
    private int recordCount;
    private System.Collections.Generic.List<byte[]> records = new System.Collections.Generic.List<byte[]>(10);
    public FixedRecordTable(IByteStream stream, int offset) : base(stream, offset) {
        ReadRecords();
    }
    static FixedRecordTable() {
        BinaryRecordTableBase.Tag = 1668112752;
    }
    public int GetRecordCount() {
        return recordCount;
    }
    internal void ReadRecords() {
        // The count is the span length divided by 4, so a 12-byte span gives 3.
        recordCount = (EndPosition - StartPosition) / 4;
        // The stream is positioned at StartPosition before the loop; each pass allocates a fresh
        // 4-byte buffer, passes it to Stream.WriteBytes and keeps it in records.
        Stream.SetPosition(StartPosition);
        for (int position = StartPosition; position < EndPosition; position += 4) {
            byte[] record = new byte[4];
            Stream.WriteBytes(record, 0, 4);
            records.Add(record);
        }
    }
    public int GetRecordId(int index) {
        // The mask keeps the lower 16 bits, so a read value of 1179700 (0x00120034) gives the id
        // 52 (0x0034).
        return ByteReader.ReadInt32(records[index], 0) & 65535;
    }
    public short GetRecordLevel(int index) {
        return (short)(records[index][2] & 255);
    }
    public short GetRecordKind(int index) {
        return (short)(records[index][3] & 255);
    }
    public override string ToString() {
        // Writes a header with the record count, then the id, level and kind of every record, and
        // closes with ']'.
        System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetString(-1060763450)).Append(StringTable.GetString(-1060752627));
        builder.Append(StringTable.GetString(-1060763606)).Append(System.Convert.ToString(recordCount));
        foreach (byte[] record in records) {
            builder.Append(BinaryRecordTableBase.Separator).Append(StringTable.GetString(-1060752627)).Append(StringTable.GetString(-1060763596)).Append(System.Convert.ToString(GetRecordId(record))).Append(StringTable.GetString(-1060706604));
            builder.Append(StringTable.GetString(-1060763640)).Append(System.Convert.ToString(GetRecordLevel(record))).Append(StringTable.GetString(-1060706604));
            builder.Append(StringTable.GetString(-1060763619)).Append(System.Convert.ToString(GetRecordKind(record)));
        }
        builder.Append(']');
        return builder.ToString();
    }
    private int GetRecordId(byte[] record) {
        return ByteReader.ReadInt32(record, 0) & 65535;
    }
    private short GetRecordLevel(byte[] record) {
        return (short)(record[2] & 255);
    }
    private short GetRecordKind(byte[] record) {
        return (short)(record[3] & 255);
    }
}
