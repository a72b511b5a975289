internal sealed class LineTypeRecord : RecordBase4
{
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 565;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
    }

    public LineTypeRecord(BinaryRecordReader reader)
    {
    }

    public LineTypeRecord()
    {
    }
}
