/// <summary>
/// Adds a column width to StyleOverride, where -1 means no width is set. In that case GetWidth
/// falls back to the worksheet's DefaultColumnWidth, and SetWidth(-1) returns to it. The copy
/// constructor carries the width over.
/// </summary>
internal sealed class DefaultColumnSettings : StyleOverride
{
    private int width = -1; // Default value of -1 is used to indicate unspecified column width.

    internal DefaultColumnSettings()
    {
    }

    internal DefaultColumnSettings(GemBox.Spreadsheet.ExcelWorksheet worksheet, DefaultColumnSettings c)
        : base(worksheet, c)
    {
        width = c.width;
    }


    internal bool IsDefaultWidth() => width == -1;

    public int GetWidth(GemBox.Spreadsheet.ExcelWorksheet w)
    {
        if (width != -1)
            return width;
        
        return w.DefaultColumnWidth;
    }

    public void SetWidth(int width)
    {
        this.width = width;
    }
}
