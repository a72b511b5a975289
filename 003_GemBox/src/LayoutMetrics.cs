/// <summary>
/// Plain mutable holder for a ratio and column and row counts; setters store values as given with
/// no range check, and a new instance starts at zero.
/// </summary>
internal sealed class LayoutMetrics
{
    private double ratio;
    private int columns;
    private int rows;


    public LayoutMetrics()
    {
    }


    public double GetRatio()
    {
        return this.ratio;
    }


    public void SetRatio(double value)
    {
        this.ratio = value;
    }


    public int GetColumns()
    {
        return this.columns;
    }


    public void SetColumns(int value)
    {
        this.columns = value;
    }


    public int GetRows()
    {
        return this.rows;
    }


    public void SetRows(int value)
    {
        this.rows = value;
    }
}
