/*
 * An immutable set of four `CellValue` corners: minimum x, minimum y, maximum x and maximum y.
 * Equality and hashing use all four corners, but emptiness depends only on the first corner being
 * null. `GetBounds` evaluates each corner with `EvaluateLow`, turns the two maxima into a width
 * and a height, replaces any unusable axis with 0 and `double.MaxValue`, and shifts the result by
 * an offset point.
 */
using System;
using System.Diagnostics;

internal readonly struct ShapeQuad : IEquatable<ShapeQuad>, IFormattable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CellValue firstCorner;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CellValue secondCorner;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CellValue thirdCorner;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CellValue fourthCorner;

    public ShapeQuad(CellValue first, CellValue second, CellValue third, CellValue fourth)
    {
        firstCorner = first;
        secondCorner = second;
        thirdCorner = third;
        fourthCorner = fourth;
    }

    public CellValue GetFirstCorner()
    {
        return firstCorner;
    }

    public CellValue GetSecondCorner()
    {
        return secondCorner;
    }

    public CellValue GetThirdCorner()
    {
        return thirdCorner;
    }

    public CellValue GetFourthCorner()
    {
        return fourthCorner;
    }

    public bool IsEmpty()
    {
        // Only the first corner is checked, so a quad with a null first corner counts as empty
        // whatever the other three hold.
        return GetFirstCorner().IsNull();
    }

    public bool Equals(ShapeQuad value)
    {
        return GetFirstCorner().Equals(value.GetFirstCorner()) && GetSecondCorner().Equals(value.GetSecondCorner()) && GetThirdCorner().Equals(value.GetThirdCorner()) && GetFourthCorner().Equals(value.GetFourthCorner());
    }

    public override bool Equals(object value)
    {
        if (value is ShapeQuad)
        {
            ShapeQuad obj = (ShapeQuad)value;
            return Equals(obj);
        }
        else
            return false;
    }

    public override int GetHashCode()
    {
        // Each corner's own hash is combined, which matches the corner-by-corner `Equals`.
        return System.HashCode.Combine(GetFirstCorner().GetHashCode(), GetSecondCorner().GetHashCode(), GetThirdCorner().GetHashCode(), GetFourthCorner().GetHashCode());
    }

    public PreciseRect GetBounds(ExpressionContext context, System.Numerics.Vector2 offsetPoint)
    {
        if (IsEmpty())
            return PreciseRect.Empty;

        double xMin = GetFirstCorner().EvaluateLow(context);
        double yMin = GetSecondCorner().EvaluateLow(context);

        double width = GetThirdCorner().EvaluateLow(context) - xMin;
        double height = GetFourthCorner().EvaluateLow(context) - yMin;

        // An infinite minimum, or a NaN width such as infinity minus infinity, makes the axis
        // start at 0 and span `double.MaxValue`. A finite minimum with an infinite maximum keeps
        // its infinite width.
        if (double.IsInfinity(xMin) || double.IsNaN(width))
        {
            xMin = 0.0;
            width = double.MaxValue;
        }

        if (double.IsInfinity(yMin) || double.IsNaN(height))
        {
            yMin = 0.0;
            height = double.MaxValue;
        }

        // Example: corners evaluating to 10, 20, 50 and 80 with offset (5, 5) give a rectangle at
        // (15, 25) sized 40 by 60.
        return new PreciseRect(xMin + offsetPoint.X, yMin + offsetPoint.Y,
            width, height);
    }

    public static bool operator ==(ShapeQuad left, ShapeQuad right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(ShapeQuad left, ShapeQuad right)
    {
        return !(left == right);
    }

    public override string ToString()
    {
        return ToString(null, null);
    }

    public string ToString(string format, IFormatProvider formatProvider)
    {
        return string.Format(formatProvider, ResourceStrings.ResolveString(1898172224), GetFirstCorner().ToString(format, formatProvider), GetSecondCorner().ToString(format, formatProvider), GetThirdCorner().ToString(format, formatProvider), GetFourthCorner().ToString(format, formatProvider));
    }
}
