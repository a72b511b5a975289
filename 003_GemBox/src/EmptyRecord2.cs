/// <summary>
/// Record with id 134 and no body: the reader constructor consumes nothing and ProcessRecord writes
/// nothing.
/// </summary>
internal sealed class EmptyRecord2 : RecordBase4
{
    public EmptyRecord2(BinaryRecordReader reader)
    {
    }

    public EmptyRecord2()
    {
    }

    public override int GetRecordId()
    {
        return 134;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
    }
}
