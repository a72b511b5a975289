/// <summary>
/// Tracks per-axis limits for three-dimensional points and turns a point into a flat cell index for
/// a grid with a given number of steps per axis. Despite their names, Include makes each min field
/// hold the largest value seen, never below its 0 start. Each max field holds the smallest value
/// seen, starting at double.MaxValue. ComputeIndex matches this by passing the max field as the low
/// end and the min field as the high end.
/// </summary>
internal sealed class ColorBounds
{
    private double minX;

    private double maxX;

    private double minY;

    private double maxY;

    private double minZ;

    private double maxZ;

    public ColorBounds()
    {
        SetMinX(0.0);
        SetMaxX(double.MaxValue);
        SetMinY(0.0);
        SetMaxY(double.MaxValue);
        SetMinZ(0.0);
        SetMaxZ(double.MaxValue);
    }

    public double GetMinX()
    {
        return minX;
    }

    public void SetMinX(double value)
    {
        minX = value;
    }

    public double GetMaxX()
    {
        return maxX;
    }

    public void SetMaxX(double value)
    {
        maxX = value;
    }

    public double GetMinY()
    {
        return minY;
    }

    public void SetMinY(double value)
    {
        minY = value;
    }

    public double GetMaxY()
    {
        return maxY;
    }

    public void SetMaxY(double value)
    {
        maxY = value;
    }

    public double GetMinZ()
    {
        return minZ;
    }

    public void SetMinZ(double value)
    {
        minZ = value;
    }

    public double GetMaxZ()
    {
        return maxZ;
    }

    public void SetMaxZ(double value)
    {
        maxZ = value;
    }

    public void Include(fvr point)
    {
        if (GetMinX() < point.bdga())
        {
            SetMinX(point.bdga());
        }
        if (GetMaxX() > point.bdga())
        {
            SetMaxX(point.bdga());
        }
        if (GetMinY() < point.bdgc())
        {
            SetMinY(point.bdgc());
        }
        if (GetMaxY() > point.bdgc())
        {
            SetMaxY(point.bdgc());
        }
        if (GetMinZ() < point.bdge())
        {
            SetMinZ(point.bdge());
        }
        if (GetMaxZ() > point.bdge())
        {
            SetMaxZ(point.bdge());
        }
    }

    public int ComputeIndex(fvr point, int steps)
    {
        // Cells are ordered x-major. With steps = 4 and axis indices 1, 2 and 3, the result is
        // (1*4 + 2)*4 + 3 = 27, inside the range 0..63.
        return (ScaleToIndex(GetMaxX(), GetMinX(), point.bdga(), steps) * steps + ScaleToIndex(GetMaxY(), GetMinY(), point.bdgc(), steps)) * steps + ScaleToIndex(GetMaxZ(), GetMinZ(), point.bdge(), steps);
    }

    private static int ScaleToIndex(double low, double high, double value, int steps)
    {
        double range = high - low;
        if (range > 0.0)
        {
            double offset = value - low;
            // Scaling by steps minus a tiny amount keeps value == high in the last cell: low 0,
            // high 10, value 10 and steps 4 give (int)3.999999 = 3. Values outside the range are
            // not clamped.
            return (int)((steps - 1e-06) * offset / range);
        }
        // An empty or inverted range, which is the state before any Include, sends every value to
        // cell 0.
        return 0;
    }
}
