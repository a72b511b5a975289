/// <summary>
/// Holds one double and two integers, each read and written through its own get and set pair, which
/// store values unchecked.
/// </summary>
internal sealed class Reading2
{
    private double value;
    private int count;
    private int index;

    /// <summary>
    /// Sets nothing, so all three fields start at zero.
    /// </summary>
    public Reading2()
    {
    }

    public double GetValue()
    {
        return this.value;
    }

    public void SetValue(double value)
    {
        this.value = value;
    }

    public int GetCount()
    {
        return this.count;
    }

    public void SetCount(int value)
    {
        this.count = value;
    }

    public int GetIndex()
    {
        return this.index;
    }

    public void SetIndex(int value)
    {
        this.index = value;
    }
}
