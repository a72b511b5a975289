/*
 * Holds output settings and checks ranges in the setters. The column count is fixed at 1, and
 * setting it throws. SetIndex rejects negatives and SetMaxIndex rejects values below the current
 * index. Each check runs only in its own setter, so a later SetIndex is not compared with the
 * maximum. SetSize rejects zero and negatives.
 */
using System;
using System.Diagnostics;
internal sealed class TextFormatOptions
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int index;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int maxIndex = int.MaxValue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string title;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double size = double.NaN;
    private WorkbookHost workbook;
    public int GetColumnCount()
    {
        return 1;
    }
    public void SetColumnCount(int value)
    {
        throw new PlatformNotSupportedException(StringTable.GetLabel(-535541483));
    }
    public WorkbookHost GetWorkbook()
    {
        return this.workbook;
    }
    public void SetWorkbook(WorkbookHost value)
    {
        this.workbook = value;
    }
    public int GetIndex()
    {
        return this.index;
    }
    public void SetIndex(int value)
    {
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535541419), (object)value, StringTable.GetLabel(-535383723));
        }
        this.index = value;
    }
    public int GetMaxIndex()
    {
        return this.maxIndex;
    }
    public void SetMaxIndex(int value)
    {
        if (value < this.GetIndex())
        {
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535541440), (object)value, FormatHelper.FormatOperand(this.GetIndex()));
        }
        this.maxIndex = value;
    }
    public string GetTitle()
    {
        // A null title falls back to a label from StringTable.
        return this.title ?? StringTable.GetLabel(-535785683);
    }
    public void SetTitle(string value)
    {
        this.title = value;
    }
    public double GetSize()
    {
        return this.size;
    }
    public void SetSize(double value)
    {
        if (value <= 0.0)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535541381), (object)value, FormatHelper.FormatArgument((object)0));
        }
        this.size = value;
    }
    internal double GetSizeInches()
    {
        // size starts as NaN, and NaN > 0 is false, so an unset size counts as 300 points. 300 /
        // 72 gives about 4.17 inches, and 144 gives 2.
        double points = (this.size > 0.0) ? this.size : 300.0;
        return points / 72.0;
    }
}
