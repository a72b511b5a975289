/*
 * Holds two unsigned 32-bit values as an 8-byte record. It reads and writes them first value then
 * second through BinaryReader and BinaryWriter, and lists both after the base class details.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

[Size(Size = 8)]
internal sealed class IndexRangeRecord: WmfRecordBase2
{
    private uint firstValue = 0;
    private uint secondValue = 0;

    public IndexRangeRecord()
    {
    }

    public uint GetFirstValue()
    {
        return this.firstValue;
    }
    public void SetFirstValue(uint value)
    {
        this.firstValue = value;
    }

    public uint GetSecondValue()
    {
        return this.secondValue;
    }
    public void SetSecondValue(uint value)
    {
        this.secondValue = value;
    }

    public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
    {
        // Each value takes four little-endian bytes, in the same order the writer emits them, so a
        // record round-trips unchanged.
        this.SetFirstValue(reader.ReadUInt32());
        this.SetSecondValue(reader.ReadUInt32());
    }

    public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
    {
        writer.Write(this.GetFirstValue());
        writer.Write(this.GetSecondValue());
    }

    public override void AppendDetails(StringBuilder builder)
    {
        base.AppendDetails(builder);
        // Each value gets its own labelled line after the base details.
        builder.AppendLine(StringTable.bvwc(-1060896480) + this.GetFirstValue().ToString());
        builder.AppendLine(StringTable.bvwc(-1060896460) + this.GetSecondValue().ToString());
    }
}
