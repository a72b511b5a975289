#pragma warning disable IDE1006, CA1401, SYSLIB1054
#nullable enable
internal sealed class IdentifiedNode : RawPayloadRecord
{
    public IdentifiedNode(BinaryRecordReader reader) : base(reader)
    {
    }
    public override int GetRecordId()
    {
        return 537;
    }
}
