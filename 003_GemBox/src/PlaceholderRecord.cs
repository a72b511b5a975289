/*
 * Stands for record id 666 and carries no data: neither constructor reads anything, and
 * ProcessRecord writes nothing.
 */
#nullable disable

internal sealed class PlaceholderRecord : RecordBase4
{
    public PlaceholderRecord(BinaryRecordReader reader)
    {
    }

    public PlaceholderRecord()
    {
    }

    public override int GetRecordId()
    {
        return 666;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
    }
}
