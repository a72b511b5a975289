/// <summary>
/// Payload-free record whose constructors ignore their input; its id is 0x162.
/// </summary>
internal sealed class DefaultRecord : RecordBase4
{
    public DefaultRecord(BinaryRecordReader reader)
    {
    }

    public DefaultRecord()
    {
    }

    public override int GetRecordId()
    {
        return 0x162;
    }
}
