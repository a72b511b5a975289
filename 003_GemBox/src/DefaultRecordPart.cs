/// <summary>
/// Record with id 135 whose reader constructor consumes nothing and whose ProcessRecord writes
/// nothing.
/// </summary>
internal sealed class DefaultRecordPart : RecordBase4
{
    public DefaultRecordPart(BinaryRecordReader reader)
    {
    }

    public DefaultRecordPart()
    {
    }

    public override int GetRecordId()
    {
        return 135;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
    }
}
