/// <summary>
/// Three record types with fixed IDs. SpecialCellRecord (139) ignores its reader and writes
/// nothing, while ShapeRecord2 (425) and ChartRecord (625) leave reading and payload to
/// RawPayloadRecord.
/// </summary>
internal sealed class SpecialCellRecord : RecordBase4 {
    public SpecialCellRecord(BinaryRecordReader reader) {
    }
    public SpecialCellRecord() {
    }
    public override int GetRecordId() {
        return 139;
    }
    protected override void ProcessRecord(BinaryBitWriter writer) {
    }
}
internal sealed class ShapeRecord2 : RawPayloadRecord {
    public ShapeRecord2(BinaryRecordReader reader) : base(reader) {
    }
    public override int GetRecordId() {
        return 425;
    }
}
internal sealed class ChartRecord : RawPayloadRecord {
    public ChartRecord(BinaryRecordReader reader) : base(reader) {
    }
    public override int GetRecordId() {
        return 625;
    }
}
