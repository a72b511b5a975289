/*
 * Mutable integer point with public X and Y fields; the copy constructor gives an independent
 * instance, and ToString joins both coordinates with resource strings.
 */
using Vector2 = System.Numerics.Vector2;

internal sealed class IntPoint
{
    public int X;
    public int Y;



    public IntPoint() { }

    public IntPoint(int x, int y)
    {
        X = x;
        Y = y;
    }

    public IntPoint(IntPoint other)
    {
        X = other.X;
        Y = other.Y;
    }

    public override string ToString()
    {
        return StringResources.GetString(1104285370) + X.ToString() + StringResources.GetString(1104334560) + Y.ToString() + StringResources.GetString(1104334907);
    }
}
