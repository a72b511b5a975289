/// <summary>
/// Immutable pair of double coordinates, set once in the constructor and exposed only through the
/// two getters.
/// </summary>
internal sealed class Point2
{
    private readonly double x;
    private readonly double y;

    public Point2(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public double GetXCoordinate()
    {
        return x;
    }

    public double GetYCoordinate()
    {
        return y;
    }
}
