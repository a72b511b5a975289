/// <summary>
/// Data-less record type identified only by its id, 588; the reading constructor consumes nothing.
/// </summary>
internal sealed class SecondRecordType : RecordBase4 {
    public SecondRecordType(BinaryRecordReader reader) {
    }
    public SecondRecordType() {
    }
    public override int GetRecordId() {
        return 588;
    }
}
