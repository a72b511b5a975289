internal sealed class ArrowTypeRecord : RecordBase4
{
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 627;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        base.ProcessRecord(writer);
    }

    public ArrowTypeRecord(BinaryRecordReader reader)
    {
    }

    public ArrowTypeRecord()
    {
    }
}
