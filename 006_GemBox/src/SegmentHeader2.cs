/// <summary>
/// Reads a segment header from a byte buffer when constructed, taking each field from a fixed
/// position past the record's start through RecordBase2 helpers.
/// </summary>
internal sealed class SegmentHeader2 : BinaryRecord {
    public int Flags;
    public int Length;
    public PackedValue Start;
    public PackedValue End;
    public int Checksum;
    protected internal SegmentHeader2(int recordType, byte[] data, int offset, int size) : base(recordType, data, offset, offset + 8) {
        // Every read is relative to offset, not to the start of data.
        Flags = RecordBase2.ReadInt32(data, offset);
        Length = RecordBase2.ReadInt32(data, offset + 4);
        Start = RecordBase2.ReadStamp(data, offset + 4);
        End = RecordBase2.ReadStamp(data, offset + 12);
        Checksum = RecordBase2.ReadInt32(data, offset + 12);
    }
}
