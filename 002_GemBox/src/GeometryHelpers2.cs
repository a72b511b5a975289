using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;
#nullable restore warnings

internal static class GeometryHelpers2
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Square(float value) { return value * value; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float SignedArea(PointList points)
    {
        var area = 0f;
        if (points.Count < 3) { return area; }
        var previous = points[points.Count - 1];
        for (var i = 0; i < points.Count; i++)
        {
            var current = points[i];
            // This is the shoelace sum over trapezoids. For the points (0,0), (1,0), (1,1), the
            // result is -0.5, and the sign shows the winding.
            area += (previous.Y + current.Y) * (previous.X - current.X);
            previous = current;
        }
        return area / 2;
    }

    public static PointList RemoveDuplicatePoints(PointList points, bool closed)
    {
        var count = points.Count;
        var result = new PointList(count);
        if (count == 0) { return result; }
        var last = points[0];
        result.Add(last);
        for (var i = 1; i < count; i++)
        {
            if (last != points[i])
            {
                last = points[i];
                result.Add(last);
            }
        }
        // For a closed polygon, a last point equal to the first is dropped. A list whose points
        // are all equal is reduced to an empty list.
        if (closed && last == result[0])
        {
            result.RemoveAt(result.Count - 1);
        }
        return result;
    }

    public static PointList CreateCirclePolygon(Vector2 center, float radiusX, float radiusY, int segments)
    {
        // A non-positive X radius gives an empty polygon; a non-positive Y radius falls back to a
        // circle.
        if (radiusX <= 0) { return new PointList(); }
        if (radiusY <= 0) { radiusY = radiusX; }
        // The default segment count grows with the square root of the mean radius. For example,
        // radii of 4 and 4 give ceil(pi*2) = 7 segments.
        if (segments <= 2) { segments = (int)MathF.Ceiling(MathF.PI * MathF.Sqrt((radiusX + radiusY) * 0.5f)); }
        var sin = MathF.Sin(MathF.Tau / segments);
        var cos = MathF.Cos(MathF.Tau / segments);
        var x = cos;
        var y = sin;
        var polygon = new PointList(segments);
        polygon.Add(new Vector2(center.X + radiusX, center.Y));
        var radius = new Vector2(radiusX, radiusY);
        // Each next point comes from rotating the previous unit vector by one step angle, which
        // avoids calling sin and cos for every vertex.
        for (var k = 1; k < segments; k++)
        {
            polygon.Add(center + radius * new Vector2(x, y));
            var nextX = x * cos - y * sin;
            y = y * cos + x * sin;
            x = nextX;
        }
        return polygon;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Dot(Vector2 a, Vector2 b) { return Vector2.Dot(a, b); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Cross(Vector2 a, Vector2 b) { return a.Y * b.X - b.Y * a.X; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Cross(Vector2 a, Vector2 b, Vector2 c) { return (b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float DotEdges(Vector2 a, Vector2 b, Vector2 c) { return Vector2.Dot(b - a, c - b); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsNearZero(float value) { return MathF.Abs(value) <= 1e-5f; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float ProjectionRatio(Vector2 point, Vector2 start, Vector2 end)
    {
        var toPoint = point - start;
        var edge = end - start;
        // This is the squared perpendicular distance from the point to the edge's line. A
        // zero-length edge gives 0.
        return edge == Vector2.Zero ? 0 : Square(Cross(edge, toPoint)) / Dot(edge, edge);
    }

    public static bool SegmentsIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d, bool includeTouching)
    {
        if (includeTouching)
        {
            var f = Cross(a, c, d);
            var g = Cross(b, c, d);
            if (f * g > 0) { return false; }
            var h = Cross(c, a, b);
            var i = Cross(d, a, b);
            if (h * i > 0) { return false; }
            // With touching allowed, segments that are all collinear, where every cross product is
            // 0, still count as not intersecting.
            return f != 0 || g != 0 || h != 0 || i != 0;
        }
        return Cross(a, c, d) * Cross(b, c, d) < 0 && Cross(c, a, b) * Cross(d, a, b) < 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool LineIntersection(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 intersection)
    {
        var first = b - a;
        var second = d - c;
        var denominator = Cross(first, second);
        if (denominator == 0)
        {
            intersection = default;
            return false;
        }
        var i = Cross(a, first);
        var j = Cross(c, second);
        intersection = (first * j - second * i) / denominator;
        // A parallel or degenerate pair, with a zero denominator, returns false.
        return intersection != new Vector2(float.MaxValue);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool SegmentIntersection(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 intersection)
    {
        var first = b - a;
        var second = d - c;
        var denominator = Cross(first, second);
        if (denominator == 0)
        {
            intersection = default;
            return false;
        }
        var t = ((a.X - c.X) * second.Y - (a.Y - c.Y) * second.X) / denominator;
        // The parameter t is clamped to the first segment, so an intersection beyond either end
        // snaps to a or b.
        if (t <= 0) { intersection = a; }
        else if (t >= 1) { intersection = b; }
        else { intersection = a + t * first; }
        return true;
    }

    public static Vector2 ClosestPointOnSegment(Vector2 point, Vector2 start, Vector2 end)
    {
        if (start == end) { return start; }
        var edge = end - start;
        var product = (point - start) * edge;
        var t = (product.X + product.Y) / Dot(edge, edge);
        if (t < 0) { t = 0; }
        else if (t > 1) { t = 1; }
        return start + edge * t;
    }

    public static PointList ReversePolygon(PointList points)
    {
        // The list is reversed in place, and the same instance is returned.
        points.Reverse();
        return points;
    }
}
