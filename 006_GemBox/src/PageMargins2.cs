/// <summary>
/// Plain holder for top, right, bottom and left margin values, with a getter and setter for each.
/// Every field starts at 0, and no setter checks its value.
/// </summary>
internal sealed class PageMargins2
{
    private double top;
    private double right;
    private double bottom;
    private double left;

    public PageMargins2()
    {
    }

    public double GetTop()
    {
        return this.top;
    }

    public void SetTop(double value)
    {
        this.top = value;
    }

    public double GetRight()
    {
        return this.right;
    }

    public void SetRight(double value)
    {
        this.right = value;
    }

    public double GetBottom()
    {
        return this.bottom;
    }

    public void SetBottom(double value)
    {
        this.bottom = value;
    }

    public double GetLeft()
    {
        return this.left;
    }

    public void SetLeft(double value)
    {
        this.left = value;
    }

    /// <summary>
    /// Copies all four values into a new instance, so later changes to either object do not affect
    /// the other.
    /// </summary>
    public PageMargins2 Clone()
    {
        PageMargins2 other = new PageMargins2();
        other.SetTop(this.GetTop());
        other.SetRight(this.GetRight());
        other.SetBottom(this.GetBottom());
        other.SetLeft(this.GetLeft());

        return other;
    }
}
