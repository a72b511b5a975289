/// <summary>
/// A record with id 614 that reads nothing from the reader and defers all processing to its base.
/// </summary>
internal sealed class ExtendedRecord : RecordBase4
{
    public ExtendedRecord(BinaryRecordReader reader)
    {
    }
    public ExtendedRecord() : base()
    {
    }
    public override int GetRecordId()
    {
        return 614;
    }
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        base.ProcessRecord(writer);
    }
}
