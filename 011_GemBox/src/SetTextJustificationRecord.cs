/*
 * Represents a WMF text-justification record that holds two unsigned 16-bit values, the extra
 * break space and the break count. Reading fills them in that order. Writing emits the base part
 * first and then the same two values in the same order. The description adds one labelled line per
 * value.
 */
using External.Wmf;
using System;
using System.IO;
using System.Text;
[WmfRecord(Size = 5u, Type = WmfRecordType.META_SETTEXTJUSTIFICATION)]
internal sealed class SetTextJustificationRecord : WmfRecordBase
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

    public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
    {
        // This order must match the write order below, or the two values swap on a round trip.
        SetBreakExtra(reader.ReadUInt16());
        SetBreakCount(reader.ReadUInt16());
    }

    public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
    {
        base.__n4566adbcecd4dc6d93a4fb75(writer);
        writer.Write(GetBreakExtra());
        writer.Write(GetBreakCount());
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(StringTable.bvwc(-1060889718) + GetBreakExtra());
        builder.AppendLine(StringTable.bvwc(-1060889707) + GetBreakCount());
    }
}
