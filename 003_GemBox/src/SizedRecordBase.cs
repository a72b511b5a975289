/*
 * A token carrying two unsigned 16-bit values, written back as a 5-byte entry. It has no formula
 * text: GetDisplayText always throws. ToString lists both values on labelled lines.
 */
using System.Diagnostics;
using System.Text;
internal sealed class SizedRecordBase : ConstantPtgBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int firstValue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int secondValue;
    public SizedRecordBase(IBinaryReader reader)
    {
        this.firstValue = reader.ReadUShort();
        this.secondValue = reader.ReadUShort();
    }
    public override void WriteBody(BiffWriter writer)
    {
        // The leading byte is 2 plus the cngk() value, followed by the two 16-bit values. 1 + 2 +
        // 2 bytes matches the size of 5 that GetRecordSize returns.
        writer.WriteByte(2 + this.cngk());
        writer.WriteShort(this.firstValue);
        writer.WriteShort(this.secondValue);
    }
    public override int GetRecordSize()
    {
        return 5;
    }
    public int GetFirstValue()
    {
        return this.firstValue;
    }
    public int GetSecondValue()
    {
        return this.secondValue;
    }
    public override string GetDisplayText()
    {
        throw new StreamDecodeException(StringTable.GetLabel(-535820952));
    }
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535821179));
        stringBuilder.Append(StringTable.GetLabel(-535821061)).Append(this.GetFirstValue()).Append('\n');
        stringBuilder.Append(StringTable.GetLabel(-535821087)).Append(this.GetSecondValue()).Append('\n');
        return stringBuilder.ToString();
    }
}
