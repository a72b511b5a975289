/// <summary>
/// Record with id 653 that passes its parser unchanged to RawPayloadRecord.
/// </summary>
internal sealed class StyledRecord : RawPayloadRecord
{
    public StyledRecord(BinaryRecordReader parser)
            : base(parser)
    {
    }

    public override int GetRecordId()
    {
        return 653;
    }
}
