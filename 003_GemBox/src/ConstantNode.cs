/// <summary>
/// A record kept as its raw payload, read by the base class from the reader and identified by
/// record id 554.
/// </summary>
internal sealed class ConstantNode : RawPayloadRecord
{
    public ConstantNode(BinaryRecordReader reader) : base(reader)
    {
    }

    public override int GetRecordId()
    {
        return 554;
    }
}
