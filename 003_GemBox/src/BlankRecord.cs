/// <summary>
/// Record with id 0x88 that reads nothing from its reader and writes no payload.
/// </summary>
internal sealed class BlankRecord : RecordBase4
{
    public BlankRecord(BinaryRecordReader reader)
    {
    }

    public BlankRecord()
    {
    }

    public override int GetRecordId()
    {
        return 0x88;
    }

    protected override void ProcessRecord(BinaryBitWriter writer) {}
}
