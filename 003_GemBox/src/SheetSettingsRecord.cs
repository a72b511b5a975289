/// <summary>
/// Record with id 158 that holds sheet window settings. It has two ints for first and active sheet
/// and five uints for size, offsets and tab ratio. These are followed by seven flags and one
/// reserved bit.
/// </summary>
internal sealed class SheetSettingsRecord : RecordBase4
{
    private int firstSheet;
    private int activeSheet;
    private uint width;
    private uint height;
    private uint xOffset;
    private uint yOffset;
    private uint tabRatio;
    private bool horizontalScroll;
    private bool verticalScroll;
    private bool showTabs;
    private bool showHeaders;
    private bool showFormulas;
    private bool showGridlines;
    private bool protectedView;

    /// <summary>
    /// Leaves every field at zero or false for the setters to fill.
    /// </summary>
    public SheetSettingsRecord()
    {
    }

    /// <summary>
    /// Reads in the order ProcessRecord writes: bmzg for the two ints, bmzj for the five uints and
    /// bmzs for each flag.
    /// </summary>
    public SheetSettingsRecord(BinaryRecordReader reader)
    {
        this.SetFirstSheet(reader.bmzg());
        this.SetActiveSheet(reader.bmzg());
        this.SetWidth(reader.bmzj());
        this.SetHeight(reader.bmzj());
        this.SetXOffset(reader.bmzj());
        this.SetYOffset(reader.bmzj());
        this.SetTabRatio(reader.bmzj());
        this.SetHorizontalScroll(reader.bmzs());
        this.SetVerticalScroll(reader.bmzs());
        this.SetShowTabs(reader.bmzs());
        this.SetShowHeaders(reader.bmzs());
        this.SetShowFormulas(reader.bmzs());
        this.SetShowGridlines(reader.bmzs());
        this.SetProtectedView(reader.bmzs());
        // The eighth bit is read and discarded, matching the false bit ProcessRecord writes last,
        // so the reader stays aligned with the record layout.
        reader.bmzs();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId()
    {
        return 158;
    }

    public int GetFirstSheet()
    {
        return firstSheet;
    }

    /// <summary>
    /// Setters store values unchecked; nothing ties the active sheet to the first sheet or to a
    /// sheet count.
    /// </summary>
    public void SetFirstSheet(int value)
    {
        firstSheet = value;
    }

    public int GetActiveSheet()
    {
        return activeSheet;
    }

    public void SetActiveSheet(int value)
    {
        activeSheet = value;
    }

    public uint GetWidth()
    {
        return width;
    }

    /// <summary>
    /// Width, height, offsets and tab ratio are unsigned, so negative values cannot be stored, and
    /// the writer emits them as uint.
    /// </summary>
    public void SetWidth(uint value)
    {
        width = value;
    }

    public uint GetHeight()
    {
        return height;
    }

    public void SetHeight(uint value)
    {
        height = value;
    }

    public uint GetXOffset()
    {
        return xOffset;
    }

    public void SetXOffset(uint value)
    {
        xOffset = value;
    }

    public uint GetYOffset()
    {
        return yOffset;
    }

    public void SetYOffset(uint value)
    {
        yOffset = value;
    }

    public uint GetTabRatio()
    {
        return tabRatio;
    }

    public void SetTabRatio(uint value)
    {
        tabRatio = value;
    }

    /// <summary>
    /// Each flag accessor holds one bit of the serialized record, written by WriteBit in
    /// declaration order.
    /// </summary>
    public bool GetHorizontalScroll()
    {
        return horizontalScroll;
    }

    public void SetHorizontalScroll(bool value)
    {
        horizontalScroll = value;
    }

    public bool GetVerticalScroll()
    {
        return verticalScroll;
    }

    public void SetVerticalScroll(bool value)
    {
        verticalScroll = value;
    }

    public bool GetShowTabs()
    {
        return showTabs;
    }

    public void SetShowTabs(bool value)
    {
        showTabs = value;
    }

    public bool GetShowHeaders()
    {
        return showHeaders;
    }

    public void SetShowHeaders(bool value)
    {
        showHeaders = value;
    }

    public bool GetShowFormulas()
    {
        return showFormulas;
    }

    public void SetShowFormulas(bool value)
    {
        showFormulas = value;
    }

    public bool GetShowGridlines()
    {
        return showGridlines;
    }

    public void SetShowGridlines(bool value)
    {
        showGridlines = value;
    }

    public bool GetProtectedView()
    {
        return protectedView;
    }

    public void SetProtectedView(bool value)
    {
        protectedView = value;
    }

    /// <summary>
    /// Writes the two ints, then the five uints, then eight bits; this order must match the reading
    /// constructor field for field.
    /// </summary>
    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(this.GetFirstSheet());
        writer.Write(this.GetActiveSheet());
        writer.Write(this.GetWidth());
        writer.Write(this.GetHeight());
        writer.Write(this.GetXOffset());
        writer.Write(this.GetYOffset());
        writer.Write(this.GetTabRatio());
        writer.WriteBit(this.GetHorizontalScroll());
        writer.WriteBit(this.GetVerticalScroll());
        writer.WriteBit(this.GetShowTabs());
        writer.WriteBit(this.GetShowHeaders());
        writer.WriteBit(this.GetShowFormulas());
        writer.WriteBit(this.GetShowGridlines());
        writer.WriteBit(this.GetProtectedView());
        // Pads the flags to eight bits with a reserved false bit that the reader discards.
        writer.WriteBit(false);
    }

    /// <summary>
    /// Emits one labelled line per stored field in write order; the reserved bit is not stored, so
    /// it is not shown.
    /// </summary>
    protected override void AppendDebugText(System.Text.StringBuilder builder)
    {
        builder.AppendLine(StringTable.GetLabel(-535155101) + this.GetFirstSheet().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154273) + this.GetActiveSheet().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154293) + this.GetWidth().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154245) + this.GetHeight().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154260) + this.GetXOffset().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154209) + this.GetYOffset().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154238) + this.GetTabRatio().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154185) + this.GetHorizontalScroll().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154408) + this.GetVerticalScroll().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154419) + this.GetShowTabs().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154370) + this.GetShowHeaders().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154349) + this.GetShowFormulas().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154314) + this.GetShowGridlines().ToString());
        builder.AppendLine(StringTable.GetLabel(-535154543) + this.GetProtectedView().ToString());
    }
}
