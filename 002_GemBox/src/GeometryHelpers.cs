/*
 * Float geometry on Vector2 polygons and Matrix3x2 transforms. CollectIntersections builds an
 * overlap outline from each polygon's vertices lying inside or on the other, plus the crossings of
 * the first polygon's edges with the second's. It deduplicates these with the epsilon comparer and
 * sorts them by angle around their mean. Intersect copies the outline to an array and
 * GetOverlapArea measures it, while Intersects answers yes or no without building points. Angular
 * sorting gives a proper outline when the overlap is convex, as it is for two convex inputs.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class GeometryHelpers
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly EpsilonComparer comparer = EpsilonComparer.adlm;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 CreateMatrix(double m11, double m12, double m21, double m22, double dx, double dy) => new Matrix3x2((float)m11, (float)m12, (float)m21, (float)m22, (float)dx, (float)dy);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 CreateRotation(double degree, double x, double y) => CreateRotation((float)degree, (float)x, (float)y);

    /// <summary>
    /// Degrees become radians and the rotation is about (x, y); e.g. 90 about (1, 0) maps (2, 0) to
    /// about (1, 1).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 CreateRotation(float degree, float x, float y) => Matrix3x2.CreateRotation(degree * ((float)Math.PI / 180f), new Vector2(x, y));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 CreateScale(double xy, double z) => CreateScale((float)xy, (float)z);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 CreateScale(float xy, float z) => Matrix3x2.CreateScale(xy, z);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 CreateTranslation(double x, double y) => CreateTranslation((float)x, (float)y);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 CreateTranslation(float x, float y) => Matrix3x2.CreateTranslation(x, y);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 CreateAffine(double x, double y, double z, double w) => CreateAffine((float)x, (float)y, (float)z, (float)w);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 CreateAffine(float x, float y, float z, float w) => new Matrix3x2(x, 0, 0, y, z, w);

    /// <summary>
    /// Larger row length of the linear part, e.g. a scale of (2, 3) gives 3; it never exceeds the
    /// largest singular value used by BitmapFactory.ComputeDpiScale.
    /// </summary>
    public static double GetMaxScale(this Matrix3x2 matrix3X2) => Math.Max(Math.Sqrt(matrix3X2.M11 * matrix3X2.M11 + matrix3X2.M12 * matrix3X2.M12), Math.Sqrt(matrix3X2.M21 * matrix3X2.M21 + matrix3X2.M22 * matrix3X2.M22));

    /// <summary>
    /// Linear scan, so adding n points costs O(n²) comparisons; a point within epsilon of an
    /// existing one in both coordinates is dropped.
    /// </summary>
    private static void AddDistinct(ref PooledList2<Vector2> points, in Vector2 point)
    {
        var isContained = false;

        var enumerator = points.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var p = enumerator.Current();

            if (comparer.Equals(p.X, point.X) && comparer.Equals(p.Y, point.Y))
            {
                isContained = true;
                break;
            }
        }

        if (!isContained)
            points.Add(point);
    }

    private static void AddAllDistinct(ref PooledList2<Vector2> points, ref PooledList2<Vector2> others)
    {
        var enumerator = others.GetEnumerator();
        while (enumerator.MoveNext())
            AddDistinct(ref points, enumerator.Current());
    }

    /// <summary>
    /// Appends every crossing of the segment with the polygon's edges without deduplication;
    /// CollectIntersections filters them through AddAllDistinct.
    /// </summary>
    private static void AddIntersections(IList<Vector2> polygon, ref PooledList2<Vector2> points, Vector2 start, Vector2 end)
    {
        for (var j = 0; j < polygon.Count; j++)
        {
            // The last vertex pairs with vertex 0 to close the ring, e.g. with four vertices j = 3
            // uses k = 0.
            var k = ((j + 1 == polygon.Count) ? 0 : (j + 1));
            var intersection = IntersectSegments(start, end, polygon[j], polygon[k]);

            if (intersection != null)
                points.Add(intersection.Value);
        }
    }

    private static bool IntersectsSegment(IList<Vector2> polygon, Vector2 start, Vector2 end)
    {
        for (var j = 0; j < polygon.Count; j++)
        {
            var k = ((j + 1 == polygon.Count) ? 0 : (j + 1));

            if (IntersectSegments(start, end, polygon[j], polygon[k]) != null)
                return true;
        }

        return false;
    }

    private static void SortAroundCenter(ref PooledList2<Vector2> points)
    {
        var pool = ObjectPool<AngleComparer>.ForCurrentThread();
        if (!pool.TryRent(out var angleComparer))
            angleComparer = new AngleComparer();

        // The centre must be set before sorting because Compare measures angles around it.
        angleComparer.SetCenter(ref points);
        points.Sort(angleComparer);

        pool.Return(angleComparer);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 CreateVector(double x, double y) => new Vector2((float)x, (float)y);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 CreateVector(double x, float y) => new Vector2((float)x, y);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 CreateVector(float x, double y) => new Vector2(x, (float)y);

    // 0 = p, q and r are collinear
    // 1 = Clockwise
    // 2 = Counterclockwise
    public static int GetOrientation(Vector2 p, Vector2 q, Vector2 r)
    {
        // Negated cross product of (q − p) and (r − q); e.g. p (0, 0), q (1, 0), r (1, 1) gives
        // 0·0 − 1·1 = −1, hence 2. Collinear needs an exact float zero.
        var value = ((q.Y - p.Y) * (r.X - q.X)) - ((q.X - p.X) * (r.Y - q.Y));

        if (value == 0)
            return 0;

        return value < 0 ? 2 : 1;
    }

    /// <summary>
    /// Area-weighted centroid from the shoelace sums over the closed ring; empty input or a ring
    /// with signed area near zero returns (0, 0).
    /// </summary>
    public static Vector2 GetCentroid(IEnumerable<Vector2> points)
    {
        var area = 0f;
        Vector2 current, next;
        IEnumerator<Vector2> enumerator;
        var sumX = 0f;
        var sumY = 0f;

        enumerator = points.GetEnumerator();
        if (!enumerator.MoveNext())
            return default(Vector2);

        var first = current = enumerator.Current;
        var hasNext = false;
        // After the items run out, one extra pass pairs the last point with the first, then
        // current equals first and the loop ends; a last point equal to the first skips that pass.
        while ((hasNext = enumerator.MoveNext()) || first != current)
        {
            next = (hasNext) ? enumerator.Current : first;
            var cross = current.X * next.Y - next.X * current.Y;
            area += cross;
            sumX += (current.X + next.X) * cross;
            sumY += (current.Y + next.Y) * cross;
            current = next;
        }

        if (Math.Abs(area) < 0.0000001f)
            return default(Vector2);

        // The centroid is sum / (6·A), and area holds 2·A; e.g. unit square
        // (0,0),(1,0),(1,1),(0,1) gives area 2 and sums 3 and 3, so (0.5, 0.5).
        area = area * 3;

        return new Vector2(sumX / area, sumY / area);
    }

    /// <summary>
    /// Appends to the caller's list, so points already in it take part in deduplication and sorting
    /// too.
    /// </summary>
    public static void CollectIntersections(ref PooledList2<Vector2> points, IList<Vector2> polygon1, IList<Vector2> polygon2)
    {
        var i = 0;
        for (i = 0; i < polygon1.Count; i++)
        {
            if (ContainsPointInPolygon(polygon2, polygon1[i], true))
                AddDistinct(ref points, polygon1[i]);
        }

        for (i = 0; i < polygon2.Count; i++)
        {
            if (ContainsPointInPolygon(polygon1, polygon2[i], true))
                AddDistinct(ref points, polygon2[i]);
        }

        var j = 0;
        var k = 1;
        while (j < polygon1.Count)
        {
            // Each edge crosses each edge of polygon2 at most once, so polygon2.Count bounds the
            // buffer; finally releases it even when a call throws.
            var pointsFunc = new PooledList2<Vector2>(polygon2.Count);
            try
            {
                AddIntersections(polygon2, ref pointsFunc, polygon1[j], polygon1[k]);
                AddAllDistinct(ref points, ref pointsFunc);
            }
            finally
            {
                pointsFunc.Release();
            }

            j++;
            k = j + 1 == polygon1.Count ? 0 : j + 1;
        }

        SortAroundCenter(ref points);
    }

    public static Vector2[] Intersect(IList<Vector2> polygon1, IList<Vector2> polygon2)
    {
        var points = new PooledList2<Vector2>(polygon1.Count + polygon2.Count);
        try
        {
            CollectIntersections(ref points, polygon1, polygon2);

            // Copies out before the finally releases the pooled storage.
            return points.AsSpan().ToArray();
        }
        finally
        {
            points.Release();
        }
    }

    /// <summary>
    /// Writes each segment's line as a·x + b·y = c and solves by Cramer's rule, keeping the result
    /// only inside both segments' bounding boxes with epsilon slack. Parallel or collinear segments
    /// return null even where they overlap. E.g. (0,0)–(2,2) with (0,2)–(2,0) gives det −8 and (1,
    /// 1).
    /// </summary>
    public static Vector2? IntersectSegments(Vector2 p1, Vector2 q1, Vector2 p2, Vector2 q2)
    {
        float x, y;
        var a1W = q1.Y - p1.Y;
        var b1W = p1.X - q1.X;
        var c1W = (a1W * p1.X) + (b1W * p1.Y);

        var a2W = q2.Y - p2.Y;
        var b2W = p2.X - q2.X;
        var c2W = (a2W * p2.X) + (b2W * p2.Y);

        var denominator = (a1W * b2W) - (a2W * b1W);
        if (comparer.Equals(denominator, 0f))
            return null;

        x = ((b2W * c1W) - (b1W * c2W)) / denominator;
        y = ((a1W * c2W) - (a2W * c1W)) / denominator;

        // Each bound passes when strictly beyond or epsilon-equal, and each later check runs only
        // while the earlier ones passed.
        var isLine1DotInBoundingBox = Math.Min(p1.X, q1.X) < x || comparer.Equals(Math.Min(p1.X, q1.X), x);
        if (isLine1DotInBoundingBox)
        {
            var q = Math.Max(p1.X, q1.X) > x || comparer.Equals(Math.Max(p1.X, q1.X), x);
            isLine1DotInBoundingBox = q;
        }

        if (isLine1DotInBoundingBox)
        {
            var q = Math.Min(p1.Y, q1.Y) < y || comparer.Equals(Math.Min(p1.Y, q1.Y), y);
            isLine1DotInBoundingBox = q;
        }

        if (isLine1DotInBoundingBox)
        {
            var q = Math.Max(p1.Y, q1.Y) > y || comparer.Equals(Math.Max(p1.Y, q1.Y), y);
            isLine1DotInBoundingBox = q;
        }

        var isLine2DotInBoundingBox = Math.Min(p2.X, q2.X) < x || comparer.Equals(Math.Min(p2.X, q2.X), x);
        if (isLine2DotInBoundingBox)
        {
            var q = Math.Max(p2.X, q2.X) > x || comparer.Equals(Math.Max(p2.X, q2.X), x);
            isLine2DotInBoundingBox = q;
        }

        if (isLine2DotInBoundingBox)
        {
            var q = Math.Min(p2.Y, q2.Y) < y || comparer.Equals(Math.Min(p2.Y, q2.Y), y);
            isLine2DotInBoundingBox = q;
        }

        if (isLine2DotInBoundingBox)
        {
            var q = Math.Max(p2.Y, q2.Y) > y || comparer.Equals(Math.Max(p2.Y, q2.Y), y);
            isLine2DotInBoundingBox = q;
        }

        return isLine1DotInBoundingBox && isLine2DotInBoundingBox ? new Vector2(x, y) : null;
    }

    /// <summary>
    /// Zero when fewer than three distinct points are found, since the shoelace terms then cancel.
    /// </summary>
    public static float GetOverlapArea(IList<Vector2> subjectPolygon, IList<Vector2> clipPolygon)
    {
        var points = new PooledList2<Vector2>(subjectPolygon.Count + clipPolygon.Count);
        try
        {
            CollectIntersections(ref points, subjectPolygon, clipPolygon);

            return ComputePolygonArea(points.AsSpan());
        }
        finally
        {
            points.Release();
        }
    }

    /// <summary>
    /// Edge crossings are tested first; the vertex containment checks then catch one polygon lying
    /// wholly inside the other. Touching on a boundary counts as intersecting.
    /// </summary>
    public static bool Intersects(IList<Vector2> polygon1, IList<Vector2> polygon2)
    {
        int i;
        int j;
        for (i = 0, j = 1; i < polygon1.Count; i++, j = i + 1 == polygon1.Count ? 0 : i + 1)
        {
            if (IntersectsSegment(polygon2, polygon1[i], polygon1[j]))
                return true;
        }

        for (i = 0; i < polygon1.Count; i++)
        {
            if (ContainsPointInPolygon(polygon2, polygon1[i], true))
                return true;
        }

        for (i = 0; i < polygon2.Count; i++)
        {
            if (ContainsPointInPolygon(polygon1, polygon2[i], true))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Sums the signed angle each edge sweeps as seen from the point, wrapping each step into about
    /// −π..π; the total is near ±2π inside and near 0 outside.
    /// </summary>
    public static bool ContainsPointInPolygon(IList<Vector2> polygon, Vector2 point, bool onBoundary)
    {
        float atanDif;
        int i;

        var u = point.X;
        var v = point.Y;

        float currentU, currentV;

        var windingNumber = 0f;
        var previous = polygon.Count - 1;

        for (i = 0; i < polygon.Count; i++)
        {
            currentU = polygon[i].X;
            currentV = polygon[i].Y;
            var previousU = polygon[previous].X;
            var previousV = polygon[previous].Y;

            // The two products are non-negative only when the point lies between the edge's
            // endpoints on each axis, and the equality is an exact cross-product test; a near miss
            // falls to the winding result.
            if ((currentU - u) * (u - previousU) >= 0f && (currentV - v) * (v - previousV) >= 0f && (u - currentU) * (previousV - currentV) == (v - currentV) * (previousU - currentU))
                return onBoundary;

            atanDif = MathF.Atan2(currentV - v, currentU - u) - MathF.Atan2(previousV - v, previousU - u);
            if (atanDif >= MathF.PI)
                atanDif -= 2 * MathF.PI;
            else if (atanDif <= -MathF.PI)
                atanDif += 2 * MathF.PI;

            windingNumber += atanDif;
            previous = i;
        }

        // E.g. square (0,0),(2,0),(2,2),(0,2) seen from (1,1): four steps of π/2 sum to 2π, which
        // divided by π rounds to 2, so inside.
        return (int)MathF.Round(windingNumber / MathF.PI) != 0;
    }

    /// <summary>
    /// Absolute value makes vertex order irrelevant; e.g. the unit square sums to 2, giving 1. An
    /// empty span never enters the loop, so the modulo never divides by zero.
    /// </summary>
    public static float ComputePolygonArea(Span<Vector2> polygon)
    {
        var count = polygon.Length;
        var area = 0f;
        for (var k = 0; k < count; k++)
        {
            int p;

            p = (k + 1) % count;

            area += polygon[k].X * polygon[p].Y;
            area -= polygon[p].X * polygon[k].Y;
        }

        return Math.Abs(area / 2);
    }

    /// <summary>
    /// % keeps the dividend's sign, so −90 stays −90 and becomes 270, while 720 becomes 0.
    /// </summary>
    public static double NormalizeDegrees(double angle)
    {
        angle %= 360;
        return angle < 0 ? angle + 360 : angle;
    }

    public static float NormalizeDegrees(float angle)
    {
        angle %= 360;
        return angle < 0 ? angle + 360 : angle;
    }

    /// <summary>
    /// Sorts by Atan2 angle around a stored centre, ascending from −π to π, counterclockwise in
    /// y-up axes. Flush zeroes the centre.
    /// </summary>
    private sealed class AngleComparer : IComparer<Vector2>, IFlushable
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private float xCenter;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private float xyCenter;

        /// <summary>
        /// Stores the plain mean of the points, not the area centroid; an empty list gives 0/0, a
        /// NaN centre.
        /// </summary>
        public void SetCenter(ref PooledList2<Vector2> points)
        {
            xCenter = 0;
            xyCenter = 0;

            var enumerator = points.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var point = enumerator.Current();
                xCenter += point.X;
                xyCenter += point.Y;
            }

            xCenter /= points.Count();
            xyCenter /= points.Count();
        }

        public int Compare(Vector2 a, Vector2 b)
        {
            var aAtan = Math.Atan2(a.Y - xyCenter, a.X - xCenter);
            var bAtan = Math.Atan2(b.Y - xyCenter, b.X - xCenter);

            return aAtan.CompareTo(bAtan);
        }

        public void Flush()
        {
            xCenter = 0;
            xyCenter = 0;
        }
    }
}
