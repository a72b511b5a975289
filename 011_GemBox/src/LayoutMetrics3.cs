/// <summary>
/// Mutable holder for one double measure and two int indexes, each exposed through a get and set
/// pair that stores any value as given, including negatives.
/// </summary>
internal sealed class LayoutMetrics3
{
    private double measure;
    private int firstIndex;
    private int secondIndex;

    public double GetMeasure()
    {
        return this.measure;
    }

    public void SetMeasure(double value)
    {
        this.measure = value;
    }

    public int GetFirstIndex()
    {
        return this.firstIndex;
    }

    public void SetFirstIndex(int value)
    {
        this.firstIndex = value;
    }

    public int GetSecondIndex()
    {
        return this.secondIndex;
    }

    public void SetSecondIndex(int value)
    {
        this.secondIndex = value;
    }
}
