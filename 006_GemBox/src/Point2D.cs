/// <summary>
/// Immutable pair of double coordinates with value equality, formatting, and distance and
/// interpolation helpers. Equality and hashing both use the same double comparer,
/// StopMarker.Sentinel, so equal points share a hash. Helpers that go through
/// System.Numerics.Vector2 produce results with float precision.
/// </summary>
internal readonly struct Point2D : System.IEquatable<Point2D>, System.IFormattable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double x;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double y;

    public Point2D(double x, double y)
    {
        this.x = NumericObject.ValidateNumber(x);
        this.y = NumericObject.ValidateNumber(y);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Point2D Zero = new(0.0, 0.0);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Point2D UnitX = new(1.0, 0.0);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Point2D UnitY = new(0.0, 1.0);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Point2D One = new(1.0, 1.0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal System.Numerics.Vector2 ToVector2()
    {
        return PolygonGeometry2.CreateVector(X(), Y());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal System.Numerics.Vector2 VectorTo(Point2D other)
    {
        return PolygonGeometry2.CreateVector(X() - other.X(), other.Y() - Y());
    }

    public double X()
    {
        return x;
    }

    public double Y()
    {
        return y;
    }

    public string ToString(string format, System.IFormatProvider provider)
    {
        // Formats both coordinates with the caller's format and provider between delimiters taken
        // from resources; ToString() passes null for both, which gives default formatting.
        return ResourceStrings.GetString(-1865221118)
             + X().ToString(format, provider)
             + ResourceStrings.GetString(-1865154910)
             + Y().ToString(format, provider)
             + ResourceStrings.GetString(-1865221033);
    }

    public override string ToString()
    {
        return ToString(null, null);
    }

    public bool Equals(Point2D other)
    {
        return EqualsWith(other, StopMarker.Sentinel);
    }

    internal bool EqualsWith(Point2D other, System.Collections.Generic.IEqualityComparer<double> comparer)
    {
        return comparer.Equals(X(), other.X())
            && comparer.Equals(Y(), other.Y());
    }

    public override bool Equals(object obj)
    {
        return (obj is Point2D) ? Equals((Point2D)obj) : false;
    }

    public override int GetHashCode()
    {
        return HashCombiner.Of(StopMarker.Sentinel.GetHashCode(X()),
                       StopMarker.Sentinel.GetHashCode(Y()));
    }

    public static bool operator ==(Point2D first, Point2D second)
    {
        return first.Equals(second);
    }

    public static bool operator !=(Point2D first, Point2D second)
    {
        return !(first == second);
    }

    internal static double Distance(Point2D first, Point2D second)
    {
        // Points that share an x or a y take an exact double difference. Only the general case
        // goes through float vectors, so (0,0) to (0,4) gives exactly 4, while (0,0) to (3,4)
        // gives 5 with float rounding.
        if (first.X() == second.X())
        {
            return System.Math.Abs(second.Y() - first.Y());
        }
        else if (first.Y() == second.Y())
        {
            return System.Math.Abs(second.X() - first.X());
        }

        return (second.ToVector2() - first.ToVector2()).Length();
    }

    internal static Point2D Lerp(Point2D start, Point2D end, double amount)
    {
        // Uses the same shortcut as Distance: a shared coordinate is kept and the other one is
        // interpolated in double. Amount 0 gives start, 1 gives end, and values outside 0 to 1
        // extrapolate; (0,2) to (0,6) at 0.25 gives (0,3).
        if (start.X() == end.X())
        {
            return new Point2D(start.X(),
                Lerp(start.Y(), end.Y(), amount));
        }
        else if (start.Y() == end.Y())
        {
            return new Point2D(
                Lerp(start.X(), end.X(), amount),
                start.Y());
        }

        return TypeConversions.ToPoint(start.ToVector2() * (1f - (float)amount) + end.ToVector2() * (float)amount);
    }

    /// <summary>
    /// The weighted form returns end exactly at amount 1 for finite values, since start is
    /// multiplied by zero.
    /// </summary>
    private static double Lerp(double start, double end, double amount)
    {
        return start * (1.0 - amount) + end * amount;
    }
}
