/// <summary>
/// A record with id 606 whose reading is done entirely by its base.
/// </summary>
internal sealed class StandardRecord : RawPayloadRecord
{
    public StandardRecord(BinaryRecordReader reader) : base(reader)
    {
    }
    public override int GetRecordId()
    {
        return 606;
    }
}
