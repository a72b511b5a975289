/// <summary>
/// A record with id 173 and no content: both constructors ignore their input, and ProcessRecord
/// writes nothing.
/// </summary>
internal sealed class NoOpNode : RecordBase4
{
    public NoOpNode(BinaryRecordReader reader)
    {
    }

    public NoOpNode()
    {
    }

    public override int GetRecordId()
    {
        return 173;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
    }
}
