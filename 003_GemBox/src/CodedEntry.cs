/// <summary>
/// Raw-payload record that leaves parsing to the base reader and reports a fixed record ID.
/// </summary>
internal sealed class CodedEntry : RawPayloadRecord
{
    public CodedEntry(BinaryRecordReader reader) : base(reader)
    {
    }

    public override int GetRecordId()
    {
        return 462;
    }
}
