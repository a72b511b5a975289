/*
 * Extension methods that move, rotate and scale path collections and argument sets by building a
 * Matrix3x2 around the center of their bounds and handing it to TransformAll or Transform. They
 * also answer geometric questions. Length sums edge lengths, and Contains tests whether one shape
 * encloses another using bounding boxes, point location and pairwise edge crossing tests.
 * ToPolygons rebuilds each segment with its points in reverse order. The transforms return
 * whatever the collection's own transform call produces.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

internal static partial class ArgumentComparer
{
    /// <summary>
    /// Rotates about the center of the collection's bounds. MatrixFactory builds the radian
    /// rotation around that point, so the center stays fixed while TransformAll applies it to every
    /// path.
    /// </summary>
    public static IPathCollection Rotate(this IPathCollection paths, float angle)
    {
        var center = LayoutOptions2.GetCenter(paths.GetBounds());

        var rotation = MatrixFactory.RotationMatrixRadians(angle, center);

        return paths.TransformAll(rotation);
    }

    /// <summary>
    /// Converts degrees to radians and delegates to Rotate, so 180 degrees becomes a half turn
    /// about the same center.
    /// </summary>
    public static IPathCollection RotateDegrees(this IPathCollection paths, float degrees)
    {
        return Rotate(paths, AngleConverter.DegreesToRadians(degrees));
    }

    public static IPathCollection Translate(this IPathCollection paths, Argument offset)
    {
        var translation = Matrix3x2.CreateTranslation((Vector2)offset);
        return paths.TransformAll(translation);
    }

    public static IPathCollection Translate(this IPathCollection paths, float x, float y)
    {
        return Translate(paths, new Argument(x, y));
    }

    /// <summary>
    /// Scales each axis about the bounds' center rather than the origin. With factors 2 and 1, a
    /// box spanning x 0..4 (center 2) becomes x -2..6, while y is unchanged.
    /// </summary>
    public static IPathCollection Scale(this IPathCollection paths, float scaleX, float scaleY)
    {
        var center = LayoutOptions2.GetCenter(paths.GetBounds());

        var scale = Matrix3x2.CreateScale(scaleX, scaleY, (Vector2)center);

        return paths.TransformAll(scale);
    }

    public static IPathCollection Scale(this IPathCollection paths, float scaleFactor)
    {
        var center = LayoutOptions2.GetCenter(paths.GetBounds());

        var scale = Matrix3x2.CreateScale(scaleFactor, (Vector2)center);

        return paths.TransformAll(scale);
    }

    /// <summary>
    /// Uses the same center-anchored rotation as the path version, but builds it directly with
    /// Matrix3x2.CreateRotation, which takes radians.
    /// </summary>
    public static IArgumentSet Rotate(this IArgumentSet shape, float angle)
    {
        var center = LayoutOptions2.GetCenter(shape.GetBounds());

        var rotation = Matrix3x2.CreateRotation(angle, (Vector2)center);

        return shape.Transform(rotation);
    }

    public static IArgumentSet RotateDegrees(this IArgumentSet shape, float degrees)
    {
        return Rotate(shape, AngleConverter.DegreesToRadians(degrees));
    }

    public static IArgumentSet Translate(this IArgumentSet shape, Argument offset)
    {
        var translation = Matrix3x2.CreateTranslation((Vector2)offset);
        return shape.Transform(translation);
    }

    public static IArgumentSet Translate(this IArgumentSet shape, float x, float y)
    {
        return Translate(shape, (Argument)new System.Numerics.Vector2(x, y));
    }

    public static IArgumentSet Scale(this IArgumentSet shape, float scaleX, float scaleY)
    {
        var center = LayoutOptions2.GetCenter(shape.GetBounds());

        var scale = Matrix3x2.CreateScale(scaleX, scaleY, (Vector2)center);

        return shape.Transform(scale);
    }

    public static IArgumentSet Scale(this IArgumentSet shape, float scaleFactor)
    {
        var center = LayoutOptions2.GetCenter(shape.GetBounds());

        var scale = Matrix3x2.CreateScale(scaleFactor, (Vector2)center);

        return shape.Transform(scale);
    }

    /// <summary>
    /// Adds the distances between consecutive points of every segment. Segments with fewer than two
    /// points add nothing, and an empty shape returns 0.
    /// </summary>
    public static float Length(this IArgumentSet that)
    {
        float length = 0;

        foreach (var segment in that.GetSegments())
        {
            var points = segment.GetPoints().Span;
            if (points.Length >= 2)
            {
                for (int i = 1; i < points.Length; i++)
                    length += Vector2.Distance((Vector2)points[i - 1], (Vector2)points[i]);

                // A ready segment is treated as closed, so the edge from the last point back to
                // the first is added. A unit square given as four corners yields 3 plus 1, for a
                // length of 4.
                if (segment.IsReady())
                    length += Vector2.Distance((Vector2)points[0], (Vector2)points[points.Length - 1]);
            }
        }

        return length;
    }

    public static bool Contains(this IArgumentSet that, IArgumentSet otherPath)
    {
        // Cheap rejection: if the overall boxes don't overlap, no segment can contain the other
        // path.
        if (!that.GetBounds().IntersectsWith(otherPath.GetBounds()))
            return false;

        var otherSegments = otherPath.GetSegments().ToArray();

        // Succeeds as soon as one segment of this shape contains every segment of the other path.
        // If the other path has no segments, All is vacuously true and the first segment gives
        // true.
        foreach (var segment in that.GetSegments())
            if (otherSegments.All(otherSegment => ContainsPoints(segment.GetPoints().Span, otherSegment.GetPoints().Span)))
                return true;

        return false;
    }

    /// <summary>
    /// Containment requires three things in turn: the boxes overlap, no point of the other polygon
    /// is located outside, and no edge of the one polygon crosses any edge of the other.
    /// </summary>
    private static bool ContainsPoints(this ReadOnlySpan<Argument> points, ReadOnlySpan<Argument> otherPoints)
    {
        int i, j;

        var pointsBounds = ComputeBounds(points);
        var otherPointsBounds = ComputeBounds(otherPoints);
        if (!pointsBounds.IntersectsWith(otherPointsBounds))
            return false;

        foreach (var point in otherPoints)
            if (LocatePoint(point, points) == PointLocation.IsOutside)
                return false;

        int n = points.Length;

        for (i = 0; i < n; i++)
        {
            var pointA = points[i];
            // The modulo wraps the last vertex back to index 0, so both point lists are treated as
            // closed polygons, including their closing edges.
            var pointB = points[(i + 1) % n];

            int m = otherPoints.Length;
            for (j = 0; j < m; j++)
            {
                var pointC = otherPoints[j];
                var pointD = otherPoints[(j + 1) % m];

                if (SegmentsIntersect(pointA, pointB, pointC, pointD, epsilon: 1E-06F))
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Solves A + t(B-A) = C + u(D-C) with cross products. The first ratio is t along AB and the
    /// second is u along CD. Example: A(0,0), B(2,0), C(1,-1), D(1,1) gives denominator 4, t = 0.5
    /// and u = 0.5, so the segments cross.
    /// </summary>
    private static bool SegmentsIntersect(Argument pointA, Argument pointB, Argument pointC, Argument pointD, float epsilon)
    {
        float denominator;

        float xDifferenceLine1 = pointB.GetX() - pointA.GetX();
        float yDifferenceLine1 = pointB.GetY() - pointA.GetY();
        float xDifferenceLine2 = pointD.GetX() - pointC.GetX();
        float yDifferenceLine2 = pointD.GetY() - pointC.GetY();

        denominator = xDifferenceLine1 * yDifferenceLine2 - yDifferenceLine1 * xDifferenceLine2;

        // A near-zero denominator means the segments are parallel or collinear, and such pairs are
        // reported as not intersecting.
        if (Math.Abs(denominator) < epsilon)
            return false;

        float otherXDifference = pointC.GetX() - pointA.GetX();
        float otherYDifference = pointC.GetY() - pointA.GetY();

        float triangle1 = (otherXDifference * yDifferenceLine2 - otherYDifference * xDifferenceLine2) / denominator;
        float triangle2 = (otherXDifference * yDifferenceLine1 - otherYDifference * xDifferenceLine1) / denominator;

        // Both ends are inclusive, so edges that merely touch at an endpoint also count as
        // intersecting.
        return (triangle1 >= 0 && triangle1 <= 1 && triangle2 >= 0 && triangle2 <= 1);
    }

    /// <summary>
    /// Returns the min corner plus width and height. Points (1,2) and (4,6) give (1, 2, 3, 4).
    /// </summary>
    private static LayoutOptions2 ComputeBounds(this ReadOnlySpan<Argument> points)
    {
        float minX = float.MaxValue, minY = float.MaxValue;
        float maxX = float.MinValue, maxY = float.MinValue;

        foreach (Argument point in points)
        {
            if (minX > point.GetX())
                minX = point.GetX();

            if (minY > point.GetY())
                minY = point.GetY();

            if (maxX < point.GetX())
                maxX = point.GetX();

            if (maxY < point.GetY())
                maxY = point.GetY();
        }

        return new LayoutOptions2(minX, minY, maxX - minX, maxY - minY);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Orientation(Argument p1, Argument p2, Argument p3)
    {
        // Cross product of p1→p2 and p2→p3, multiplied in double. With p1(0,0), p2(1,0), p3(1,1)
        // it is 1*1 - 0*0 = 1. Positive means a left turn in y-up coordinates, and zero means the
        // points are collinear.
        return (double)(p2.GetX() - p1.GetX()) * (p3.GetY() - p2.GetY()) - (double)(p2.GetY() - p1.GetY()) * (p3.GetX() - p2.GetX());
    }

    internal static IArgumentSet ToPolygons(this IArgumentSet shape)
    {
        // Each segment becomes a PointSequence holding a reversed copy of its points.
        var polygons = shape.GetSegments().Select(segment => new PointSequence(segment.GetPoints().ToArray().Reverse().AsEnumerable().ToArray())).Cast<ITransformable>();

        // Only a shape that implements IReadinessCheck and reports ready is rebuilt as an
        // ArgumentSet. Every other shape becomes a ShapeBase2.
        if (!(shape is IReadinessCheck readiness && readiness.IsReady()))
            return new ShapeBase2(polygons);
        else
            return new ArgumentSet(polygons);
    }

    /// <summary>
    /// Results of point location; only IsOutside is tested in this class.
    /// </summary>
    private enum PointLocation
    {
        IsOn = 0,
        IsInside = 1,
        IsOutside = 2,
    }
}
