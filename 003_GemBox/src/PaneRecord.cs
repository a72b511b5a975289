/*
 * Stands for record id 2071; the constructor hands the reader to RawPayloadRecord, which deals
 * with the payload.
 */
#nullable disable

internal sealed class PaneRecord : RawPayloadRecord
{
    public PaneRecord(BinaryRecordReader reader) : base(reader)
    {
    }

    public override int GetRecordId()
    {
        return 2071;
    }
}
