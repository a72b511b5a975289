
internal sealed class RecordTwo : RawPayloadRecord
{
    public RecordTwo(BinaryRecordReader a)
        : base(a)
    {
    }

    public override int GetRecordId() => 595;
}
