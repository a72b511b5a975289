/*
 * Computes the axis-aligned bounding box of a path that is fed in through IPathBuilder calls.
 * MoveTo, LineToSmooth, LineTo and CubicTo pass points to Include, which widens the running
 * minimum and maximum. Curves are sampled at a fixed number of parameter steps rather than solved
 * exactly. The current point is shared state: each curve starts from it, CloseFigure resets it to
 * the origin, and EndPath, Reset and MoveTo call CloseFigure when a figure is open. GetBounds
 * rounds the result outward to whole short values, and the other builder members either accept
 * every shape or do nothing.
 */
using System;

internal sealed class BoundsPathSink : IPathBuilder
{
    /// <summary>
    /// Running extremes. They start at opposite float limits so that the first included point
    /// replaces both the minimum and the maximum.
    /// </summary>
    private float minX;
    private float maxX;
    private float minY;
    private float maxY;
    private System.Numerics.Vector2 current;
    /// <summary>
    /// Sampling steps per curve. With 3, CubicTo and LineTo add points at t = 1/3 and t = 2/3, then
    /// the end point at t = 1.
    /// </summary>
    private readonly int segments;
    /// <summary>
    /// Set by the drawing methods and cleared by CloseFigure. MoveTo sets current without setting
    /// this flag.
    /// </summary>
    private bool hasCurrent;
    private bool isFirst;

    public BoundsPathSink()
        : base()
    {
        minX = float.MaxValue;
        maxX = float.MinValue;
        minY = float.MaxValue;
        maxY = float.MinValue;
        segments = 3;
        current = System.Numerics.Vector2.Zero;
        hasCurrent = false;
        isFirst = true;
    }

    public void BeginPath()
    {
    }

    public bool ShouldVisit(in Rect2 a, in Paint b)
    {
        return true;
    }

    public void VisitOp(in Rect2 a)
    {
    }

    public void CloseFigure()
    {
        hasCurrent = false;
        current = System.Numerics.Vector2.Zero;
    }

    public void EndPath()
    {
        if (hasCurrent)
        {
            CloseFigure();
        }
    }

    public void Reset()
    {
        if (hasCurrent)
            CloseFigure();
    }

    public void LineToSmooth(System.Numerics.Vector2 point)
    {
        current = point;

        Include(point.X, point.Y);

        hasCurrent = true;
    }

    /// <summary>
    /// Closes any open figure first, which zeroes current, and then takes the new start point, so a
    /// following curve starts here.
    /// </summary>
    public void MoveTo(System.Numerics.Vector2 a)
    {
        if (hasCurrent)
        {
            CloseFigure();
        }

        current = a;
        Include(a.X, a.Y);
    }

    public void CubicTo(System.Numerics.Vector2 controlPoint1, System.Numerics.Vector2 controlPoint2, System.Numerics.Vector2 point)
    {
        // Evaluates the cubic Bezier from current at the interior t values. At t = 1/3 the weights
        // are 8/27, 12/27, 6/27 and 1/27 for current, controlPoint1, controlPoint2 and point.
        // Control points are never included directly, so the box covers only the sampled curve
        // points.
        float j = 1.0f / segments;
        float k = j;

        for (int p = 1; p < segments; p++)
        {
            float s = 1 - k;

            System.Numerics.Vector2 r = current * s * s * s
                + controlPoint1 * 3 * k * s * s
                + controlPoint2 * 3 * k * k * s
                + point * k * k * k;

            Include(r.X, r.Y);

            k += j;
        }

        current = point;
        Include(point.X, point.Y);
        hasCurrent = true;
    }

    public void LineTo(System.Numerics.Vector2 a, System.Numerics.Vector2 b)
    {
        // Interpolates a quadratic Bezier, with a as the control point and b as the end point. At
        // t = 1/3 the weights are 4/9, 4/9 and 1/9 for current, a and b.
        float f = 1.0f / segments;
        float j = f;

        for (int p = 1; p < segments; p++)
        {
            float m = 1 - j;

            System.Numerics.Vector2 s = current * m * m + a * 2 * j * m + b * j * j;

            Include(s.X, s.Y);

            j += f;
        }

        current = b;
        Include(b.X, b.Y);
        hasCurrent = true;
    }

    public DecorationKind3 ToGeometry()
    {
        return DecorationKind3.None;
    }

    public void AppendArc(DecorationKind3 A_1, System.Numerics.Vector2 A_2, System.Numerics.Vector2 A_3, float A_4)
    {
    }

    private void Include(float x, float y)
    {
        // The first point must update the minimum and the maximum independently because of the
        // sentinel starting values. After that, min <= max holds, so a coordinate can only fall
        // below the minimum or rise above the maximum, and else-if is enough. Example: a first
        // point (5, -2) sets minX = maxX = 5 and minY = maxY = -2.
        if (isFirst)
        {
            if (x < minX)
            {
                minX = x;
            }

            if (x > maxX)
            {
                maxX = x;
            }

            if (y < minY)
            {
                minY = y;
            }

            if (y > maxY)
            {
                maxY = y;
            }

            isFirst = false;
        }
        else
        {
            if (x < minX)
            {
                minX = x;
            }
            else if (x > maxX)
            {
                maxX = x;
            }

            if (y < minY)
            {
                minY = y;
            }
            else if (y > maxY)
            {
                maxY = y;
            }
        }
    }

    public BoundingBox GetBounds()
    {
        // Floors the minima and ceils the maxima so the integer box encloses every fractional
        // point, then narrows the values to short. For example, an x range of 1.2 to 3.7 becomes 1
        // to 4.
        return new BoundingBox((short)Math.Floor(minX), (short)Math.Floor(minY), (short)Math.Ceiling(maxX), (short)Math.Ceiling(maxY));
    }

    #region Privates
    /// <summary>
    /// The explicit interface members forward to ShouldVisit and VisitOp, so every shape is
    /// accepted and segment rectangles add nothing to the bounds.
    /// </summary>
    bool IPathBuilder.TryGetBounds(in Rect2 a, in Paint b)
    {
        return ShouldVisit(in a, in b);
    }

    void IPathBuilder.AddSegment(in Rect2 a)
    {
        VisitOp(in a);
    }
    #endregion
}
