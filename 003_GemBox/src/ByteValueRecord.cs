/// <summary>
/// Record of type 3 carrying a single byte. The reading constructor loads the base fields and then
/// that byte, and WriteContent writes it back.
/// </summary>
internal sealed class ByteValueRecord : CellElement
{
    private byte value;

    public ByteValueRecord(BinaryRecordReader reader)
      : base(reader)
    {
        SetValue(reader.ReadByte());
    }

    public ByteValueRecord()
    {
    }

    public override int RecordType() => 3;

    public byte GetValue() => value;

    public void SetValue(byte newValue) => value = newValue;

    protected override void WriteContent(BinaryBitWriter writer) => writer.Write(GetValue());
}
