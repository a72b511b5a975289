/// <summary>
/// Chart axis settings holding a brush, a pen, a minimum value, a maximum value and a cell format,
/// each with a plain getter and setter and no validation.
/// </summary>
internal sealed class PlotOptions : ChartAxisBase
{
    private Brush3 primary;
    private Pen secondary;
    /// <summary>
    /// minValue and maxValue start at 0.0 and are set independently; nothing here keeps minValue
    /// below maxValue.
    /// </summary>
    private double minValue;
    private double maxValue;
    private CellFormat2 format;

    internal Brush3 GetPrimary()
    {
        return this.primary;
    }

    internal void SetPrimary(Brush3 value)
    {
        this.primary = value;
    }

    internal Pen GetSecondary()
    {
        return this.secondary;
    }

    internal void SetSecondary(Pen value)
    {
        this.secondary = value;
    }

    internal double GetMinValue()
    {
        return this.minValue;
    }

    internal void SetMinValue(double value)
    {
        this.minValue = value;
    }

    internal double GetMaxValue()
    {
        return this.maxValue;
    }

    internal void SetMaxValue(double value)
    {
        this.maxValue = value;
    }

    internal CellFormat2 GetFormat()
    {
        return this.format;
    }

    internal void SetFormat(CellFormat2 value)
    {
        this.format = value;
    }
}
