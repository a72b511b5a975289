/// <summary>
/// Record with id 137 holding eleven boolean settings, row and column counts, an offset, an
/// alignment byte, four 16-bit sizes and margins, and a 32-bit flags word. The reading constructor
/// and ProcessRecord walk the fields in the same order and with the same widths. A change to one
/// must be mirrored in the other, or a round trip shifts every later field. AppendDebugText lists
/// each stored value after a label, one per line.
/// </summary>
internal sealed class StateSnapshot : RecordBase4
{
    /// <summary>
    /// Each of the eleven booleans occupies one bit, packed ahead of the numeric fields in
    /// declaration order.
    /// </summary>
    private bool isHeaderVisible;

    private bool isFilterEnabled;

    private bool isLocked;

    private bool isHidden;

    private bool isProtected;

    private bool isAutoFit;

    private bool isWrapped;

    private bool isBold;

    private bool isItalic;

    private bool isUnderlined;

    private bool isStrikethrough;

    /// <summary>
    /// Three signed 32-bit values, read and written in this order right after the bit block.
    /// </summary>
    private int rowCount;

    private int columnCount;

    private int offset;

    /// <summary>
    /// Followed in the stream by a byte and a 16-bit value that are not kept.
    /// </summary>
    private byte alignment;

    private ushort width;

    private ushort height;

    private ushort leftMargin;

    private ushort topMargin;

    /// <summary>
    /// Kept as a whole 32-bit word; none of its individual bits are interpreted here.
    /// </summary>
    private int flags;

    /// <summary>
    /// Fills every field through its setter, in stream order.
    /// </summary>
    public StateSnapshot(BinaryRecordReader reader)
    {
        SetIsHeaderVisible(reader.ReadBit());
        SetIsFilterEnabled(reader.ReadBit());
        SetIsLocked(reader.ReadBit());
        SetIsHidden(reader.ReadBit());
        SetIsProtected(reader.ReadBit());
        SetIsAutoFit(reader.ReadBit());
        SetIsWrapped(reader.ReadBit());
        SetIsBold(reader.ReadBit());
        SetIsItalic(reader.ReadBit());
        SetIsUnderlined(reader.ReadBit());
        SetIsStrikethrough(reader.ReadBit());
        // Five padding bits bring the bit block to sixteen bits before the first 32-bit value.
        reader.SkipBits(5);
        // Counts are taken as signed values with no range check.
        SetRowCount(reader.ReadInt32());
        SetColumnCount(reader.ReadInt32());
        SetOffset(reader.ReadInt32());
        SetAlignment(reader.ReadByte());
        // A reserved byte and a 16-bit value are read only to advance the reader. Their contents
        // are dropped, so they are written back as zeros.
        reader.ReadByte();
        reader.ReadInt16();
        SetWidth(reader.ReadUInt16());
        SetHeight(reader.ReadUInt16());
        SetLeftMargin(reader.ReadUInt16());
        SetTopMargin(reader.ReadUInt16());
        // The flags word ends the record body.
        SetFlags(reader.ReadInt32());
    }

    /// <summary>
    /// Leaves all fields at their defaults of false and zero, for building a record in code.
    /// </summary>
    public StateSnapshot()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        // Fixed id for this record type, independent of its contents.
        return 137;
    }

    public bool GetIsHeaderVisible()
    {
        return isHeaderVisible;
    }

    public void SetIsHeaderVisible(bool value)
    {
        isHeaderVisible = value;
    }

    public bool GetIsFilterEnabled()
    {
        return isFilterEnabled;
    }

    public void SetIsFilterEnabled(bool value)
    {
        isFilterEnabled = value;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    public bool GetIsHidden()
    {
        return isHidden;
    }

    public void SetIsHidden(bool value)
    {
        isHidden = value;
    }

    public bool GetIsProtected()
    {
        return isProtected;
    }

    public void SetIsProtected(bool value)
    {
        isProtected = value;
    }

    public bool GetIsAutoFit()
    {
        return isAutoFit;
    }

    public void SetIsAutoFit(bool value)
    {
        isAutoFit = value;
    }

    public bool GetIsWrapped()
    {
        return isWrapped;
    }

    public void SetIsWrapped(bool value)
    {
        isWrapped = value;
    }

    public bool GetIsBold()
    {
        return isBold;
    }

    public void SetIsBold(bool value)
    {
        isBold = value;
    }

    public bool GetIsItalic()
    {
        return isItalic;
    }

    public void SetIsItalic(bool value)
    {
        isItalic = value;
    }

    public bool GetIsUnderlined()
    {
        return isUnderlined;
    }

    public void SetIsUnderlined(bool value)
    {
        isUnderlined = value;
    }

    public bool GetIsStrikethrough()
    {
        return isStrikethrough;
    }

    public void SetIsStrikethrough(bool value)
    {
        isStrikethrough = value;
    }

    public int GetRowCount()
    {
        return rowCount;
    }

    public void SetRowCount(int value)
    {
        rowCount = value;
    }

    public int GetColumnCount()
    {
        return columnCount;
    }

    public void SetColumnCount(int value)
    {
        columnCount = value;
    }

    public int GetOffset()
    {
        return offset;
    }

    public void SetOffset(int value)
    {
        offset = value;
    }

    public byte GetAlignment()
    {
        return alignment;
    }

    public void SetAlignment(byte value)
    {
        alignment = value;
    }

    public ushort GetWidth()
    {
        return width;
    }

    public void SetWidth(ushort value)
    {
        width = value;
    }

    public ushort GetHeight()
    {
        return height;
    }

    public void SetHeight(ushort value)
    {
        height = value;
    }

    public ushort GetLeftMargin()
    {
        return leftMargin;
    }

    public void SetLeftMargin(ushort value)
    {
        leftMargin = value;
    }

    public ushort GetTopMargin()
    {
        return topMargin;
    }

    public void SetTopMargin(ushort value)
    {
        topMargin = value;
    }

    public int GetFlags()
    {
        return flags;
    }

    public void SetFlags(int value)
    {
        flags = value;
    }

    /// <summary>
    /// Writes the body in the constructor's order; the eleven flag bits plus five zero bits form
    /// the same 16-bit block.
    /// </summary>
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.WriteBit(GetIsHeaderVisible());
        writer.WriteBit(GetIsFilterEnabled());
        writer.WriteBit(GetIsLocked());
        writer.WriteBit(GetIsHidden());
        writer.WriteBit(GetIsProtected());
        writer.WriteBit(GetIsAutoFit());
        writer.WriteBit(GetIsWrapped());
        writer.WriteBit(GetIsBold());
        writer.WriteBit(GetIsItalic());
        writer.WriteBit(GetIsUnderlined());
        writer.WriteBit(GetIsStrikethrough());
        // The padding must be written even though nothing reads it back, or every later field
        // would land five bits early.
        writer.WriteZeroBits(5);
        writer.Write(GetRowCount());
        writer.Write(GetColumnCount());
        writer.Write(GetOffset());
        writer.Write(GetAlignment());
        // Zeros in the slots the constructor skips keep the widths identical: one byte, then a
        // short.
        writer.Write((byte)0);
        writer.Write((short)0);
        writer.Write(GetWidth());
        writer.Write(GetHeight());
        writer.Write(GetLeftMargin());
        writer.Write(GetTopMargin());
        writer.Write(GetFlags());
    }

    /// <summary>
    /// Reserved slots are not listed; only stored fields appear, each as its label followed by the
    /// value's ToString.
    /// </summary>
    protected override void AppendDebugText(System.Text.StringBuilder builder)
    {
        builder.AppendLine(StringTable.GetLabel(-535154774) + GetIsHeaderVisible().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154731) + GetIsFilterEnabled().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154690) + GetIsLocked().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154919) + GetIsHidden().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154941) + GetIsProtected().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154902) + GetIsAutoFit().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154864) + GetIsWrapped().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154877) + GetIsBold().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154838) + GetIsItalic().ToString());
        builder.AppendLine(StringTable.GetLabel(-535155056) + GetIsUnderlined().ToString());
        builder.AppendLine(StringTable.GetLabel(-535155067) + GetIsStrikethrough().ToString());
        builder.AppendLine(StringTable.GetLabel(-535155040) + GetRowCount().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154989) + GetColumnCount().ToString());
        builder.AppendLine(StringTable.GetLabel(-535155002) + GetOffset().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154964) + GetAlignment().ToString());
        builder.AppendLine(StringTable.GetLabel(-535155180) + GetWidth().ToString());
        builder.AppendLine(StringTable.GetLabel(-535155197) + GetHeight().ToString());
        builder.AppendLine(StringTable.GetLabel(-535155160) + GetLeftMargin().ToString());
        builder.AppendLine(StringTable.GetLabel(-535155113) + GetTopMargin().ToString());
        builder.AppendLine(StringTable.GetLabel(-535155076) + GetFlags().ToString());
    }
}
