/// <summary>
/// Holds a numeric cell value packed into 32 bits: a divide-by-100 flag, an integer flag and 30
/// value bits, read and written in that order. GetValue turns them into a double.
/// </summary>
internal sealed class RkNumberRecord : CellElement
{
    private bool dividedBy100;
    private bool isInteger;
    private int rawValue;

    [System.Runtime.CompilerServices.SpecialName]
    public override int RecordId()
    {
        return 2;
    }

    private bool GetDividedBy100()
    {
        return dividedBy100;
    }

    private void SetDividedBy100(bool value)
    {
        dividedBy100 = value;
    }

    private bool GetIsInteger()
    {
        return isInteger;
    }

    private void SetIsInteger(bool value)
    {
        isInteger = value;
    }

    private int GetRawValue()
    {
        return rawValue;
    }

    private void SetRawValue(int value)
    {
        rawValue = value;
    }

    public object GetValue()
    {
        // The integer form sign-extends the 30 bits; otherwise they become the top 30 bits of a
        // double whose low 34 bits are zero. Example: raw 1234 with the integer flag gives 1234,
        // or 12.34 when the divide flag is also set.
        double value = GetIsInteger() ? (double)SignExtend30(GetRawValue()) : System.BitConverter.Int64BitsToDouble((long)GetRawValue() << 34);
        return GetDividedBy100() ? value / 100d : value;
    }

    private int SignExtend30(int value)
    {
        // Shifting left then arithmetically right by 2 copies bit 29 into the top bits; for
        // example, 0x3FFFFFFF becomes -1.
        return value << 2 >> 2;
    }

    public RkNumberRecord(BinaryRecordReader reader) : base(reader)
    {
        SetDividedBy100(reader.ReadBit());
        SetIsInteger(reader.ReadBit());
        SetRawValue(reader.ReadBits(30));
    }

    public RkNumberRecord()
    {
    }

    protected override void WriteFields(BinaryBitWriter writer)
    {
        writer.WriteBit(GetDividedBy100());
        writer.WriteBit(GetIsInteger());
        writer.WriteBits(GetRawValue(), 30);
    }
}
