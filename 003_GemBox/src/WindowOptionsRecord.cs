/*
 * Record 60 holds a signed row range, an unsigned column range, four display flags, a 3-bit zoom
 * and a selected flag. The reading constructor and ProcessRecord walk the same layout field by
 * field, so a change to one needs the same change in the other. A record built with the empty
 * constructor writes all zeros and false flags until the setters run.
 */
#nullable disable


internal sealed class WindowOptionsRecord : RecordBase4
{
    /// <summary>
    /// Rows are signed 32-bit values; the column bounds below are unsigned. Both are read and
    /// written as first, then last.
    /// </summary>
    private int firstRow;

    private int lastRow;

    private uint firstColumn;

    private uint lastColumn;

    private bool hasSplit;

    private bool displayFormulas;

    private bool displayGridlines;

    private bool displayHeadings;

    private int zoom;

    private bool selected;

    /// <summary>
    /// After the four 32-bit values comes a 16-bit flag block: split, formulas, gridlines,
    /// headings, 4 skipped bits, 3 zoom bits, 1 skipped bit, selected, and 3 skipped bits (4 + 4 +
    /// 3 + 1 + 1 + 3 = 16).
    /// </summary>
    public WindowOptionsRecord(BinaryRecordReader reader)
    {
        SetFirstRow(reader.ReadInt32());
        SetLastRow(reader.ReadInt32());
        SetFirstColumn(reader.ReadUInt32());
        SetLastColumn(reader.ReadUInt32());
        SetHasSplit(reader.ReadBit());
        SetDisplayFormulas(reader.ReadBit());
        SetDisplayGridlines(reader.ReadBit());
        SetDisplayHeadings(reader.ReadBit());
        // Skipped bits are discarded here and written back as zeros, so whatever they held in the
        // source is not kept.
        reader.ReadBits(4);
        // Three bits give zoom a range of 0 to 7.
        SetZoom(reader.ReadBits(3));
        reader.ReadBits(1);
        SetSelected(reader.ReadBit());
        reader.ReadBits(3);
    }

    public WindowOptionsRecord()
    {
    }

    public override int GetRecordId()
    {
        return 60;
    }

    public int GetFirstRow()
    {
        return this.firstRow;
    }

    public void SetFirstRow(int value)
    {
        this.firstRow = value;
    }

    public int GetLastRow()
    {
        return this.lastRow;
    }

    public void SetLastRow(int value)
    {
        this.lastRow = value;
    }

    public uint GetFirstColumn()
    {
        return this.firstColumn;
    }

    public void SetFirstColumn(uint value)
    {
        this.firstColumn = value;
    }

    public uint GetLastColumn()
    {
        return this.lastColumn;
    }

    public void SetLastColumn(uint value)
    {
        this.lastColumn = value;
    }

    public bool GetHasSplit()
    {
        return this.hasSplit;
    }

    public void SetHasSplit(bool value)
    {
        this.hasSplit = value;
    }

    public bool GetDisplayFormulas()
    {
        return this.displayFormulas;
    }

    public void SetDisplayFormulas(bool value)
    {
        this.displayFormulas = value;
    }

    public bool GetDisplayGridlines()
    {
        return this.displayGridlines;
    }

    public void SetDisplayGridlines(bool value)
    {
        this.displayGridlines = value;
    }

    public bool GetDisplayHeadings()
    {
        return this.displayHeadings;
    }

    public void SetDisplayHeadings(bool value)
    {
        this.displayHeadings = value;
    }

    public int GetZoom()
    {
        return this.zoom;
    }

    /// <summary>
    /// There is no range check, yet ProcessRecord gives zoom only 3 bits, so values outside 0–7 do
    /// not fit the field.
    /// </summary>
    public void SetZoom(int value)
    {
        this.zoom = value;
    }

    public bool GetSelected()
    {
        return this.selected;
    }

    public void SetSelected(bool value)
    {
        this.selected = value;
    }

    /// <summary>
    /// The write order mirrors the reading constructor, with each skipped bit group written as
    /// zeros so the flag block stays 16 bits.
    /// </summary>
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(this.GetFirstRow());
        writer.Write(this.GetLastRow());
        writer.Write(this.GetFirstColumn());
        writer.Write(this.GetLastColumn());
        writer.WriteBit(this.GetHasSplit());
        writer.WriteBit(this.GetDisplayFormulas());
        writer.WriteBit(this.GetDisplayGridlines());
        writer.WriteBit(this.GetDisplayHeadings());
        writer.WriteZeroBits(4);
        writer.WriteBits(this.GetZoom(), 3);
        writer.WriteZeroBits(1);
        writer.WriteBit(this.GetSelected());
        writer.WriteZeroBits(3);
    }
}
