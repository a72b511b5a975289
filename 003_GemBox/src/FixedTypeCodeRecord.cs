/// <summary>
/// Record whose content is read entirely by the base class; its identifier is always 573.
/// </summary>
internal sealed class FixedTypeCodeRecord : RawPayloadRecord
{
    public FixedTypeCodeRecord(BinaryRecordReader reader)
        : base(reader)
    {
    }


    public override int GetRecordId()
    {
        return 573;
    }
}
