/*
 * Holds a quadrilateral as four mutable corner points and answers geometric questions about it:
 * axis-aligned bounds, axis alignment, containment, intersection and value equality. Corners()
 * always yields the corners in the order top-left, top-right, bottom-right, bottom-left, and
 * CornerPoints() converts that sequence to float vectors for the PolygonGeometry2 helpers.
 * Transform and ApplyEdges feed the same corner order into a PathBuilder figure, through an
 * optional matrix. Inflate and Outset change the fields in place, so on a copy of the struct they
 * leave the original unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal struct Quad : IEquatable<Quad>
{
    /// <summary>
    /// The corners are public to the assembly and writable; the getters below return the same
    /// values.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Point2D TopLeft;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Point2D TopRight;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Point2D BottomRight;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Point2D BottomLeft;

    public Quad(
        Point2D topLeft, Point2D topRight, Point2D bottomRight, Point2D bottomLeft
    )
    {

        TopLeft = topLeft;
        TopRight = topRight;
        BottomRight = bottomRight;
        BottomLeft = bottomLeft;
    }

    /// <summary>
    /// Builds an axis-aligned rectangle from its edges; for example, (0, 0, 10, 5) gives corners
    /// (0,0), (10,0), (10,5), (0,5).
    /// </summary>
    public Quad(double left, double top, double right, double bottom)
    {

        TopLeft = new Point2D(left, top);
        TopRight = new Point2D(right, top);
        BottomRight = new Point2D(right, bottom);
        BottomLeft = new Point2D(left, bottom);
    }

    internal Quad(DoubleRect rect)
        : this(rect.GetLeft(), rect.GetTop(), rect.GetRight(), rect.GetBottom())
    {
    }

    /// <summary>
    /// Uses the defaults of a nonzero fill rule, filled, not stroked and the identity matrix.
    /// </summary>
    internal PathBuilder Transform()
    {

        return Transform(
            FillRule.Nonzero, true, false, System.Numerics.Matrix3x2.Identity
        );
    }

    internal PathBuilder Transform(
        FillRule fillRule, bool filled, bool stroked, System.Numerics.Matrix3x2 matrix
    )
    {

        // ApplyEdges adds the corners to an open figure, and EndFigure finishes it here.
        return ApplyEdges(
            new PathBuilder().BeginFigure().WithFillRule(
                fillRule
            ),
            filled, stroked, matrix
        ).EndFigure();
    }

    internal IEnumerable<System.Numerics.Vector2> CornerPoints()
    {
        return Corners().Select(corner => corner.ToVector2());
    }

    /// <summary>
    /// Despite the name, this returns the polygon where the two quads overlap, as float vectors, so
    /// precision drops from double to float.
    /// </summary>
    internal System.Numerics.Vector2[] GetCombinedPoints(Quad other)
    {
        return PolygonGeometry2.GetIntersectionPolygon(
            CornerPoints().ToArray(), other.CornerPoints().ToArray()
        );
    }

    /// <summary>
    /// Starts at the top-left corner and draws lines to the other three in corner order, with every
    /// point passed through the matrix; the figure is returned open so that callers can chain it or
    /// end it.
    /// </summary>
    internal PathBuilder.Figure ApplyEdges(
        PathBuilder.Figure figure, bool filled, bool stroked, System.Numerics.Matrix3x2 matrix
    )
    {

        return figure
            .StartAt(
                MatrixExtensions.TransformPoint(matrix, TopLeft.ToVector2()), filled, stroked
            )
            .LineTo(
                MatrixExtensions.TransformPoint(matrix, TopRight.ToVector2()), stroked, false
            )
            .LineTo(
                MatrixExtensions.TransformPoint(matrix, BottomRight.ToVector2()), stroked, false
            )
            .LineTo(
                MatrixExtensions.TransformPoint(matrix, BottomLeft.ToVector2()), stroked, false
            );
    }

    public Point2D GetTopLeft()
    {
        return TopLeft;
    }

    public Point2D GetTopRight()
    {
        return TopRight;
    }

    public Point2D GetBottomRight()
    {
        return BottomRight;
    }

    public Point2D GetBottomLeft()
    {
        return BottomLeft;
    }

    public double MinX()
    {
        return Math.Min(
            Math.Min(TopLeft.X(), TopRight.X()), Math.Min(BottomRight.X(), BottomLeft.X())
        );
    }

    public double MinY()
    {
        return Math.Min(
            Math.Min(TopLeft.Y(), TopRight.Y()), Math.Min(BottomRight.Y(), BottomLeft.Y())
        );
    }

    public double MaxX()
    {
        return Math.Max(
            Math.Max(TopLeft.X(), TopRight.X()), Math.Max(BottomRight.X(), BottomLeft.X())
        );
    }

    public double MaxY()
    {
        return Math.Max(
            Math.Max(TopLeft.Y(), TopRight.Y()), Math.Max(BottomRight.Y(), BottomLeft.Y())
        );
    }

    /// <summary>
    /// DoubleRect takes a width and a height here, so a quad spanning x from 2 to 7 gives left 2
    /// and width 5.
    /// </summary>
    internal DoubleRect GetBounds()
    {
        double left, top, right, bottom;
        left = MinX();
        top = MinY();
        right = MaxX();
        bottom = MaxY();
        return new DoubleRect(
            left, top, right - left, bottom - top);
    }

    /// <summary>
    /// The first branch handles a quad whose top edge is vertical, that is one whose corners are
    /// rotated a quarter turn; the second handles the usual layout. For (0,0,10,5) the top-left and
    /// top-right X values differ, so the second branch checks 0==0, 10==10, 5==5 and 0==0 and
    /// returns true. The comparisons are exact, with no tolerance.
    /// </summary>
    internal bool IsAxisAligned()
    {
        if (TopLeft.X() == TopRight.X())
        {
            return
                TopRight.Y() == BottomRight.Y() &&
                BottomRight.X() == BottomLeft.X() &&
                BottomLeft.Y() == TopLeft.Y();
        }

        return
            TopLeft.Y() == TopRight.Y() &&
            TopRight.X() == BottomRight.X() &&
            BottomRight.Y() == BottomLeft.Y() &&
            BottomLeft.X() == TopLeft.X();
    }

    public override string ToString()
    {
        // The same resource string separates each pair of corners, in corner order.
        return
            TopLeft.ToString() + ResourceStrings.GetString(-1865244128) +
            TopRight.ToString() + ResourceStrings.GetString(-1865244128) +
            BottomRight.ToString() + ResourceStrings.GetString(-1865244128) +
            BottomLeft.ToString();
    }

    /// <summary>
    /// Corners are compared in place, so the same four points listed from a different starting
    /// corner are not equal.
    /// </summary>
    public bool Equals(Quad other)
    {
        return
            TopLeft.Equals(other.TopLeft) &&
            TopRight.Equals(other.TopRight) &&
            BottomRight.Equals(other.BottomRight) &&
            BottomLeft.Equals(other.BottomLeft);
    }

    public override bool Equals(object obj)
    {
        if (!(obj is Quad))
            return false;

        Quad other =
            (Quad)obj;

        return Equals(other);
    }

    public override int GetHashCode()
    {
        // Each of the eight coordinates is hashed separately and the results are combined.
        return
            HashCombiner.Combine(
                StopMarker.Sentinel.GetHashCode(TopLeft.X()),
                StopMarker.Sentinel.GetHashCode(TopLeft.Y()),
                StopMarker.Sentinel.GetHashCode(TopRight.X()),
                StopMarker.Sentinel.GetHashCode(TopRight.Y()),
                StopMarker.Sentinel.GetHashCode(BottomRight.X()),
                StopMarker.Sentinel.GetHashCode(BottomRight.Y()),
                StopMarker.Sentinel.GetHashCode(BottomLeft.X()),
                StopMarker.Sentinel.GetHashCode(BottomLeft.Y())
            );
    }

    public static bool operator ==(
        Quad left, Quad right
    )
    {

        return left.Equals(right);
    }

    public static bool operator !=(
        Quad left, Quad right
    )
    {

        return !(left == right);
    }

    /// <summary>
    /// Moves each corner diagonally outward on the assumption that y grows downward and the corners
    /// sit in their named places; for example, (0,0,10,5) inflated by 1 becomes (-1,-1), (11,-1),
    /// (11,6), (-1,6). A negative amount shrinks the quad.
    /// </summary>
    internal void Inflate(double amount)
    {
        TopLeft = new Point2D(TopLeft.X() - amount, TopLeft.Y() - amount);
        TopRight = new Point2D(TopRight.X() + amount, TopRight.Y() - amount);
        BottomRight = new Point2D(BottomRight.X() + amount, BottomRight.Y() + amount);
        BottomLeft = new Point2D(BottomLeft.X() - amount, BottomLeft.Y() + amount);
    }

    internal bool Contains(Point2D point, bool includeBoundary)
    {
        return PolygonGeometry2.IsPointInPolygon(
            CornerPoints().ToArray(), point.ToVector2(), includeBoundary
        );
    }

    /// <summary>
    /// Returns the axis-aligned box around the overlap with the other quad. When the overlap has no
    /// points, minX stays at float.MaxValue and a default Quad is returned.
    /// </summary>
    internal Quad Enclose(Quad other)
    {
        float minX, minY, maxX, maxY;
        minX = float.MaxValue;
        minY = float.MaxValue;
        maxX = float.MinValue;
        maxY = float.MinValue;
        foreach (System.Numerics.Vector2 point in GetCombinedPoints(other))
        {
            if (minX > point.X)
                minX = point.X;

            if (minY > point.Y)
                minY = point.Y;

            if (maxX < point.X)
                maxX = point.X;

            if (maxY < point.Y)
                maxY = point.Y;
        }

        if (minX == float.MaxValue || minY == float.MaxValue || maxX == float.MaxValue ||
            maxY == float.MaxValue)
        {
            return new Quad();
        }

        return new Quad(minX, minY, maxX, maxY);
    }

    /// <summary>
    /// The order matters, because the polygon helpers and ApplyEdges walk the corners as a closed
    /// outline.
    /// </summary>
    internal IEnumerable<Point2D> Corners()
    {
        Point2D corner = TopLeft;
        yield return corner;
        corner = TopRight;
        yield return corner;
        corner = BottomRight;
        yield return corner;
        corner = BottomLeft;
        yield return corner;
    }

    /// <summary>
    /// Unions the axis-aligned bounds of every quad. With an empty sequence, minX keeps
    /// double.MaxValue and the default Quad is returned.
    /// </summary>
    internal static Quad BoundingOf(
        IEnumerable<Quad> quads
    )
    {
        double minX = double.MaxValue;
        double minY = double.MaxValue;
        double maxX = double.MinValue;
        double maxY = double.MinValue;
        foreach (Quad quad in quads)
        {
            double left, top, right, bottom;
            left = quad.MinX();
            top = quad.MinY();
            right = quad.MaxX();
            bottom = quad.MaxY();
            if (minX > left)
                minX = left;

            if (minY > top)
                minY = top;

            if (maxX < right)
                maxX = right;

            if (maxY < bottom)
                maxY = bottom;
        }

        if (minX == double.MaxValue)
            return new Quad();

        return new Quad(minX, minY, maxX, maxY);
    }

    /// <summary>
    /// Each side's normal is its edge direction turned a quarter turn, (dy, -dx), normalized. The
    /// second argument gives that side's normal for an axis-aligned quad with y growing downward.
    /// </summary>
    internal void Outset(float distance)
    {
        // For a top edge from (0,0) to (10,0) this gives (0,-10), which normalizes to (0,-1),
        // pointing upward.
        System.Numerics.Vector2 edge = PolygonGeometry2.CreateVector(TopRight.Y() - TopLeft.Y(), TopLeft.X() - TopRight.X());

        System.Numerics.Vector2 topOffset;
        System.Numerics.Vector2 topNormal = MatrixExtensions.SafeNormalize(in edge, new System.Numerics.Vector2(0, -1));

        edge = PolygonGeometry2.CreateVector(BottomRight.Y() - TopRight.Y(), TopRight.X() - BottomRight.X());

        System.Numerics.Vector2 rightOffset;
        System.Numerics.Vector2 rightNormal = MatrixExtensions.SafeNormalize(in edge, new System.Numerics.Vector2(1, 0));

        edge = PolygonGeometry2.CreateVector(BottomLeft.Y() - BottomRight.Y(), BottomRight.X() - BottomLeft.X());

        System.Numerics.Vector2 bottomOffset;
        System.Numerics.Vector2 bottomNormal = MatrixExtensions.SafeNormalize(in edge, new System.Numerics.Vector2(0, 1));

        edge = PolygonGeometry2.CreateVector(TopLeft.Y() - BottomLeft.Y(), BottomLeft.X() - TopLeft.X());

        System.Numerics.Vector2 leftOffset;
        System.Numerics.Vector2 leftNormal = MatrixExtensions.SafeNormalize(in edge, new System.Numerics.Vector2(-1, 0));

        // Every side moves by the same distance along its own normal.
        topOffset = topNormal * distance;
        rightOffset = rightNormal * distance;
        bottomOffset = bottomNormal * distance;
        leftOffset = leftNormal * distance;

        // Each corner adds the offsets of its two adjacent sides. With (0,0,10,5) and a distance
        // of 2, top-left becomes (-2,-2) and top-right becomes (10+2, 0-2) = (12,-2).
        TopLeft = new Point2D(TopLeft.X() + leftOffset.X + topOffset.X, TopLeft.Y() + leftOffset.Y + topOffset.Y);
        TopRight = new Point2D(TopRight.X() + topOffset.X + rightOffset.X, TopRight.Y() + topOffset.Y + rightOffset.Y);
        BottomRight = new Point2D(BottomRight.X() + rightOffset.X + bottomOffset.X, BottomRight.Y() + rightOffset.Y + bottomOffset.Y);
        BottomLeft = new Point2D(BottomLeft.X() + bottomOffset.X + leftOffset.X, BottomLeft.Y() + bottomOffset.Y + leftOffset.Y);
    }

    internal bool Intersects(Quad other)
    {
        return PolygonGeometry2.PolygonsIntersect(
            CornerPoints().ToArray(), other.CornerPoints().ToArray()
        );
    }

    /// <summary>
    /// This is the same as Contains with includeBoundary set to true, so points on an edge count as
    /// inside.
    /// </summary>
    internal bool ContainsPoint(Point2D point)
    {
        return PolygonGeometry2.IsPointInPolygon(
            CornerPoints().ToArray(), point.ToVector2(), true
        );
    }
}
