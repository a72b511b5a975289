/// <summary>
/// Mutable holder for a width, a height and an optional ArrowHead returned by GetBrush; they start
/// as 0, 0 and null and change only through their setters.
/// </summary>
internal sealed class Measurement
{
    private double width;
    private double height;
    private ArrowHead? brush;

    public Measurement()
    {
    }

    public double GetWidth() 
        => width;

    public void SetWidth(double value)
    {
        width = value;
    }

    public double GetHeight() 
        => height;

    public void SetHeight(double value)
    {
        height = value;
    }

    public ArrowHead? GetBrush() 
        => brush;

    public void SetBrush(ArrowHead? value)
    {
        brush = value;
    }
}
