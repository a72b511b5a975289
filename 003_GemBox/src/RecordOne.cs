internal sealed class RecordOne : RecordBase4
{
    public RecordOne(BinaryRecordReader reader)
    {
    }

    public RecordOne()
    {
    }

    /// <summary>
    /// The record id identifies this type on write, and the record carries no payload of its own.
    /// </summary>
    public override int GetRecordId() => 278;
}
