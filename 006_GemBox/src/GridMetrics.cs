/// <summary>
/// A plain mutable holder for column and row counts and horizontal and vertical scale factors. Its
/// setters do no validation, so zero or negative values are stored as given.
/// </summary>
internal sealed class GridMetrics
{
    private int columnCount;
    private int rowCount;
    private double scaleX;
    private double scaleY;

    public int GetColumnCount()
    {
        return columnCount;
    }

    public void SetColumnCount(int value)
    {
        columnCount = value;
    }

    public int GetRowCount()
    {
        return rowCount;
    }

    public void SetRowCount(int value)
    {
        rowCount = value;
    }

    public double GetScaleX()
    {
        return scaleX;
    }

    public void SetScaleX(double value)
    {
        scaleX = value;
    }

    public double GetScaleY()
    {
        return scaleY;
    }

    public void SetScaleY(double value)
    {
        scaleY = value;
    }
}
