
internal sealed class RecordTwo : RawPayloadRecord
{
    public RecordTwo(BinaryRecordReader reader)
        : base(reader)
    {
    }

    public override int GetRecordId() => 595;
}
