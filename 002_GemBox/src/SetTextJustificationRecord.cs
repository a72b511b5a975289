/*
 * Models a WMF META_SETTEXTJUSTIFICATION record, declared with Size 5, that carries two unsigned
 * 16-bit values: break extra and break count.
 */
using System.IO;
using System.Text;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_SETTEXTJUSTIFICATION, Size = 5u)]
internal sealed class SetTextJustificationRecord : WmfRecord2
{
    private ushort breakExtra;

    private ushort breakCount;

    public SetTextJustificationRecord()
    {
    }

    public ushort GetBreakExtra()
    {
        return breakExtra;
    }

    public void SetBreakExtra(ushort value)
    {
        breakExtra = value;
    }

    public ushort GetBreakCount()
    {
        return breakCount;
    }

    public void SetBreakCount(ushort value)
    {
        breakCount = value;
    }

    public override void Read(BinaryReader reader)
    {
        // Reads break extra and then break count, the same order Write emits them after the base
        // record data.
        SetBreakExtra(reader.ReadUInt16());
        SetBreakCount(reader.ReadUInt16());
    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(GetBreakExtra());
        writer.Write(GetBreakCount());
    }

    protected override void AppendDescription(StringBuilder sb)
    {
        // Adds two lines after the base description, such as "Extra: 3" and "Break Count: 2".
        base.AppendDescription(sb);
        sb.AppendLine("Extra: " + GetBreakExtra());
        sb.AppendLine("Break Count: " + GetBreakCount());
    }
}
