/*
 * Cell record with id 7 carrying one unsigned 32-bit value. The reading constructor lets the base
 * read its part first and then reads the value, and WriteTo writes that value.
 */
#pragma warning disable 1591

internal sealed class ValueRecord : CellElement
{
    private uint value;

    public ValueRecord(BinaryRecordReader reader)
        : base(reader)
    {
        this.SetValue(reader.ReadUInt32());
    }

    public ValueRecord()
    {
    }

    public override int RecordId()
    {
        return 7;
    }

    public uint GetValue()
    {
        return this.value;
    }

    public void SetValue(uint value)
    {
        this.value = value;
    }

    protected override void WriteTo(BinaryBitWriter writer)
    {
        writer.Write(this.GetValue());
    }
}
