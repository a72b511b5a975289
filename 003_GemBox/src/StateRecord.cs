/// <summary>
/// Binary record of type 8 whose payload is a string: reading stores whatever the reader returns as
/// the payload, and writing casts the payload back to string.
/// </summary>
internal sealed class StateRecord : RecordBase6
{
    public StateRecord(BinaryRecordReader reader) : base(reader) { }

    public StateRecord() { }

    [System.Runtime.CompilerServices.SpecialName]
    public override int RecordType()
    {
        return 8;
    }

    protected override void ReadBody(BinaryRecordReader reader)
    {
        this.SetPayload(reader.bmzo());
    }

    protected override void WriteBody(BinaryBitWriter writer)
    {
        writer.WriteString((string) this.GetPayload());
    }
}
