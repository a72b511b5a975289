/// <summary>
/// Record of kind 11 whose body is one payload value: ReadBody stores what reader.bmzc returns, and
/// WriteBody writes that payload back as a single byte.
/// </summary>
internal sealed class ByteValueRecord : RecordBase6
{
    public ByteValueRecord(BinaryRecordReader reader)
      : base(reader)
    {
    }

    public ByteValueRecord()
    {
    }

    public override int RecordKind()
    {
        return 11;
    }

    protected override void ReadBody(BinaryRecordReader reader)
    {
        this.SetPayload((object) reader.bmzc());
    }

    protected override void WriteBody(BinaryBitWriter writer)
    {
        writer.Write((byte) this.GetPayload());
    }
}
