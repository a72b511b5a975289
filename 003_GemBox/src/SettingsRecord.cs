/// <summary>
/// Record with id 0x28c carrying a row range, a column range, a zoom value, five flags and a label.
/// The reading constructor and ProcessRecord share one layout: four uints, a short, six flag bits
/// with the second unused, ten bits written as zero, then the string. Changing one side without the
/// other shifts every later field.
/// </summary>
internal sealed class SettingsRecord : RecordBase4
{
    private uint firstRow;
    private uint lastRow;
    private uint firstColumn;
    private uint lastColumn;
    private short zoom;
    private bool hidden;
    private bool selected;
    private bool locked;
    private bool printable;
    private bool visible;
    private string label;

    /// <summary>
    /// Reads in the order ProcessRecord writes. The setters only store values, so nothing is
    /// checked; lastRow may, for instance, be below firstRow.
    /// </summary>
    public SettingsRecord(BinaryRecordReader reader)
    {
        this.SetFirstRow(reader.bmzj());
        this.SetLastRow(reader.bmzj());
        this.SetFirstColumn(reader.bmzj());
        this.SetLastColumn(reader.bmzj());
        this.SetZoom(reader.bmzf());
        this.SetHidden(reader.bmzs());
        // The second flag is read and discarded, and ProcessRecord writes a zero bit in its place,
        // so its original value is lost.
        reader.bmzs();
        this.SetSelected(reader.bmzs());
        this.SetLocked(reader.bmzs());
        this.SetPrintable(reader.bmzs());
        this.SetVisible(reader.bmzs());
        // Skips the ten positions that ProcessRecord fills with WriteZeroBits(10), keeping the
        // label aligned.
        reader.bmzt(10);
        this.SetLabel(reader.bmzo());
    }

    /// <summary>
    /// Leaves every number zero, every flag false and the label null.
    /// </summary>
    public SettingsRecord()
    {
    }

    public override int GetRecordId()
    {
        return 0x28c;
    }

    public uint GetFirstRow()
    {
        return this.firstRow;
    }

    public void SetFirstRow(uint value)
    {
        this.firstRow = value;
    }

    public uint GetLastRow()
    {
        return this.lastRow;
    }

    public void SetLastRow(uint value)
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

    public short GetZoom()
    {
        return this.zoom;
    }

    public void SetZoom(short value)
    {
        this.zoom = value;
    }

    public bool GetHidden()
    {
        return this.hidden;
    }

    public void SetHidden(bool value)
    {
        this.hidden = value;
    }

    public bool GetSelected()
    {
        return this.selected;
    }

    public void SetSelected(bool value)
    {
        this.selected = value;
    }

    public bool GetLocked()
    {
        return this.locked;
    }

    public void SetLocked(bool value)
    {
        this.locked = value;
    }

    public bool GetPrintable()
    {
        return this.printable;
    }

    public void SetPrintable(bool value)
    {
        this.printable = value;
    }

    public bool GetVisible()
    {
        return this.visible;
    }

    public void SetVisible(bool value)
    {
        this.visible = value;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(this.GetFirstRow());
        writer.Write(this.GetLastRow());
        writer.Write(this.GetFirstColumn());
        writer.Write(this.GetLastColumn());
        writer.Write(this.GetZoom());
        writer.WriteBit(this.GetHidden());
        // Zero bit standing for the flag the reader discards.
        writer.WriteZeroBits(1);
        writer.WriteBit(this.GetSelected());
        writer.WriteBit(this.GetLocked());
        writer.WriteBit(this.GetPrintable());
        writer.WriteBit(this.GetVisible());
        writer.WriteZeroBits(10);
        writer.WriteString(this.GetLabel());
    }
}
