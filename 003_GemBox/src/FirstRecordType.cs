/// <summary>
/// Record type with id 393 that carries no data: the reading constructor consumes nothing and
/// ProcessRecord writes nothing.
/// </summary>
internal sealed class FirstRecordType : RecordBase4 {
    public FirstRecordType(BinaryRecordReader reader) {
    }
    public FirstRecordType() {
    }
    public override int GetRecordId() {
        return 393;
    }
    protected override void ProcessRecord(BinaryBitWriter writer) {
    }
}
