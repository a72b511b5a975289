/*
 * Holds one end point of a path segment, optionally with two control points, so that it describes
 * either a straight line or a cubic curve. Equality and hashing compare every stored point. Remap
 * transforms all of the points by a matrix, and ApplyTo and WriteTo send the segment to a path
 * figure or a painter.
 */
using System;

internal struct PairedValue : IEquatable<PairedValue>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly Point2D[] points;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly Point2D point;

    public PairedValue(Point2D point)
    {
        points = null;
        this.point = point;
    }

    public PairedValue(Point2D first, Point2D second, Point2D point)
    {
        points = new Point2D[] { first, second };
        this.point = point;
    }

    PairedValue(Point2D[] points, Point2D point)
    {
        this.points = points;
        this.point = point;
    }

    internal void ApplyTo(PathBuilder.Figure figure, Point2D origin, bool isStroked)
    {
        // With no control points the segment is a line; otherwise it is a curve. Each point is
        // first turned into a vector relative to the origin.
        if (points == null)
        {
            figure.LineTo(GetValue().VectorTo(origin), isStroked, false);
            return;
        }

        figure.CurveTo(points[0].VectorTo(origin), points[1].VectorTo(origin), GetValue().VectorTo(origin), isStroked, false);
    }

    public readonly Point2D GetValue()
    {
        return point;
    }

    public Point2D GetFirst()
    {
        // A single value has no control points, so the default Point2D is returned.
        return points?[0] ?? default(Point2D);
    }

    public Point2D GetSecond()
    {
        return points?[1] ?? default(Point2D);
    }

    public bool IsSingle()
    {
        return points == null;
    }

    public bool IsSplit()
    {
        return points != null;
    }

    public override string ToString()
    {
        string text = points == null ? string.Empty : points[0].ToString() + ResourceStrings.GetString(-1865220374) + points[1].ToString() + ResourceStrings.GetString(-1865220374);

        return text + GetValue().ToString();
    }

    public bool Equals(PairedValue other)
    {
        // Two values are equal only when both are single or both are split with matching control
        // points, and their end points also match.
        return (points == null ? other.points == null : other.points != null && points[0] == other.points[0] && points[1] == other.points[1]) && GetValue() == other.GetValue();
    }

    public override bool Equals(object obj)
    {
        if (obj is PairedValue other)
            return Equals(other);

        return false;
    }

    public override int GetHashCode()
    {
        if (points != null)
            return HashCombiner.Combine(points[0].GetHashCode(), points[1].GetHashCode(), GetValue().GetHashCode());

        // A single value hashes its end point alone.
        return HashCombiner.Combine(GetValue().GetHashCode());
    }

    internal PairedValue Remap(in Matrix matrix)
    {
        Point2D[] mappedPoints;

        // A single value stays single, and a split value gets both control points transformed
        // along with the end point.
        if (points == null)
            mappedPoints = null;
        else
        {
            mappedPoints = new Point2D[2];
            mappedPoints[0] = matrix.Transform(points[0]);
            mappedPoints[1] = matrix.Transform(points[1]);
        }

        return new PairedValue(mappedPoints, matrix.Transform(GetValue()));
    }

    internal bool IsUniform(Point2D value)
    {
        if (points == null)
            return GetValue() == value;

        // True only when every stored point equals the given one.
        return points[0] == value && points[1] == value && GetValue() == value;
    }

    internal void WriteTo(ColorPainter painter, Point2D current)
    {
        if (IsSingle())
        {
            painter.LineTo(GetValue());
            return;
        }

        // The shorter painter calls are chosen where possible. For example, with current (0,0),
        // controls (0,0) and (5,5), and end (10,0), the first control equals the current point, so
        // only (5,5) and (10,0) are passed.
        if (current == points[0])
        {
            painter.CurveToWithCurrentControl(points[1], GetValue());
            return;
        }

        // When the second control equals the end point, only the first control and the end are
        // written.
        if (points[1] == GetValue())
        {
            painter.CurveToWithEndControl(points[0], GetValue());
            return;
        }

        painter.CurveTo(points[0], points[1], GetValue());
    }

    public static bool operator ==(PairedValue left, PairedValue right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(PairedValue left, PairedValue right)
    {
        return !(left == right);
    }
}
