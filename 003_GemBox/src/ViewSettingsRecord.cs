/*
 * Binary record with a fixed id holding eighteen 16-bit values, fourteen of them kept in fields
 * named for flags, origin and active cell, zoom levels, gridline color, split positions, tab ratio
 * and selected tab. Reading and writing use the same field order. Four slots are read and
 * discarded, then written back as zeros, so values read there are not kept. CopyFrom copies
 * nothing, and CreateInstance delegates to cgce.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ViewSettingsRecord : BinaryRecord2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort flags1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort flags2;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short OriginRow;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short OriginColumn;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short ActiveRow;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ushort ActiveColumn;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short zoom;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short normalZoom;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short pageBreakZoom;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short gridlineColor;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short splitX;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short splitY;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short tabRatio;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ushort SelectedTab;

    internal static BinaryRecord2 Create()
    {
        return new ViewSettingsRecord();
    }

    [SpecialName]
    public override uint GetRecordId()
    {
        return 1751672161U;
    }

    [SpecialName]
    protected override bool __n440dd4b5eb07debde86bb7b9()
    {
        return true;
    }

    internal override void __n0901b397232aadef4b66a7a3(RecordReader reader, uint length)
    {
        // The read order must match WriteFields exactly; the length argument is not consulted, so
        // the same fixed sequence is always read.
        this.flags1 = reader.cjcj();
        this.flags2 = reader.cjcj();
        this.OriginRow = reader.cjcp();
        this.OriginColumn = reader.cjcp();
        this.ActiveRow = reader.cjcp();
        this.ActiveColumn = reader.cjcq();
        this.zoom = reader.cjcp();
        this.normalZoom = reader.cjcp();
        this.pageBreakZoom = reader.cjcp();
        this.gridlineColor = reader.cjck();
        this.splitX = reader.cjck();
        this.splitY = reader.cjck();
        // These four values are read only to advance past them.
        reader.cjck();
        reader.cjck();
        reader.cjck();
        reader.cjck();
        this.tabRatio = reader.cjck();
        this.SelectedTab = reader.cjcj();
    }

    internal override uint WriteFields(ValueWriter writer, out uint? extra)
    {
        // 36 is set before writing; the eighteen values below are all 16-bit, and 18 × 2 = 36. The
        // method returns whatever GetSecondValue reports at the end.
        writer.SetSecondValue(36U);
        writer.Write(this.flags1);
        writer.Write(this.flags2);
        writer.Write2(this.OriginRow);
        writer.Write2(this.OriginColumn);
        writer.Write2(this.ActiveRow);
        writer.Write2(this.ActiveColumn);
        writer.Write2(this.zoom);
        writer.Write2(this.normalZoom);
        writer.Write2(this.pageBreakZoom);
        writer.Write(this.gridlineColor);
        writer.Write(this.splitX);
        writer.Write(this.splitY);
        // The four slots skipped when reading are written as zeros.
        writer.Write((short)0);
        writer.Write((short)0);
        writer.Write((short)0);
        writer.Write((short)0);
        writer.Write(this.tabRatio);
        writer.Write(this.SelectedTab);
        // No extra value is reported.
        extra = new uint?();
        return writer.GetSecondValue();
    }

    internal override BinaryRecord2 CreateInstance(System.Collections.Generic.ICollection<ushort> ids)
    {
        return this.cgce();
    }

    internal override void CopyFrom(
      BinaryRecord2 source,
      System.Collections.Generic.ICollection<ushort> ids)
    {
    }
}
