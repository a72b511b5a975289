/// <summary>
/// Record 132 has no payload to read.
/// </summary>
internal sealed class TypedRecord : RecordBase4 {
    public TypedRecord(BinaryRecordReader reader) {
    }
    public TypedRecord() {
    }
    public override int GetRecordId() {
        return 132;
    }
}
