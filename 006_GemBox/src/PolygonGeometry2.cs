/*
 * Provides 2-D geometry helpers on System.Numerics float vectors and matrices: transform builders
 * that narrow doubles to float, and polygon routines for orientation, centroid, area, containment,
 * segment crossing and overlap. The overlap path runs CollectIntersections. It gathers the
 * vertices of each polygon that lie inside or on the other, plus every edge–edge crossing, drops
 * near-duplicates with the shared tolerance comparer, and sorts the points by angle around their
 * mean. GetIntersectionPolygon copies that outline out, and GetIntersectionArea feeds it to the
 * shoelace area. Polygons are vertex lists whose last vertex joins back to the first.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal static class PolygonGeometry2
{
    /// <summary>
    /// Shared tolerance comparer for coordinate and determinant equality in AddUnique and
    /// IntersectSegments; IsPointInPolygon and GetOrientation compare exactly instead.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ToleranceComparer comparer = ToleranceComparer.Default;

    /// <summary>
    /// Arguments follow the Matrix3x2 constructor order M11, M12, M21, M22, M31, M32, so dx and dy
    /// become the translation row.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateMatrix(double m11, double m12, double m21, double m22, double dx, double dy)
    {
        return new System.Numerics.Matrix3x2((float)m11, (float)m12, (float)m21, (float)m22, (float)dx, (float)dy);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateRotationMatrix(double angle, double x, double y)
    {
        return CreateRotationMatrix((float)angle, (float)x, (float)y);
    }

    /// <summary>
    /// The angle is converted to radians as angle × π/180, and the rotation is about (x, y), not
    /// the origin; 90 degrees about (1, 1) maps (2, 1) to (1, 2), up to float rounding.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateRotationMatrix(float angle, float x, float y)
    {
        // Uses angle in degrees.
        return System.Numerics.Matrix3x2.CreateRotation(angle * (MathF.PI / 180f), new System.Numerics.Vector2(x, y));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateScaleMatrix(double x, double y)
    {
        return CreateScaleMatrix((float)x, (float)y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateScaleMatrix(float x, float y)
    {
        return System.Numerics.Matrix3x2.CreateScale(x, y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateTranslationMatrix(double offsetX, double offsetY)
    {
        return CreateTranslationMatrix((float)offsetX, (float)offsetY);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateTranslationMatrix(float offsetX, float offsetY)
    {
        return System.Numerics.Matrix3x2.CreateTranslation(offsetX, offsetY);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateScaleTranslationMatrix(double m11, double m12, double m21, double m22)
    {
        return CreateScaleTranslationMatrix((float)m11, (float)m12, (float)m21, (float)m22);
    }

    /// <summary>
    /// m11 and m12 become the x and y scale (M11, M22), and m21 and m22 become the x and y offset;
    /// for example, (2, 3, 10, 20) maps (1, 1) to (12, 23).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Matrix3x2 CreateScaleTranslationMatrix(float m11, float m12, float m21, float m22)
    {
        return new System.Numerics.Matrix3x2(m11, 0f, 0f, m12, m21, m22);
    }

    /// <summary>
    /// Returns the longer of the two row-vector lengths; a scale of (2, 3) gives 3, and a 90°
    /// rotation with scale 2 gives 2.
    /// </summary>
    public static double GetMaxScale(this System.Numerics.Matrix3x2 matrix)
    {
        return Math.Max(Math.Sqrt(matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12),
            Math.Sqrt(matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22));
    }

    /// <summary>
    /// Linear scan, so building n points this way costs O(n²) comparisons; a point counts as
    /// present only when both X and Y match an existing point within the comparer's tolerance.
    /// </summary>
    private static void AddUnique(ref PointBuffer<System.Numerics.Vector2> points, System.Numerics.Vector2 point)
    {
        bool found = false;
        foreach (System.Numerics.Vector2 existing in points)
            if (comparer.Equals(existing.X, point.X) && comparer.Equals(existing.Y, point.Y))
            {
                found = true;
                break;
            }
        if (!found)
            points.Add(point);
    }

    private static void AddAllUnique(ref PointBuffer<System.Numerics.Vector2> points, ref PointBuffer<System.Numerics.Vector2> source)
    {
        foreach (System.Numerics.Vector2 point in source)
            AddUnique(ref points, point);
    }

    /// <summary>
    /// Appends every crossing of the segment start–end with each polygon edge, including the
    /// closing edge from the last vertex back to index 0, without removing duplicates. A crossing
    /// at a shared vertex can be found on both adjacent edges, and the caller's AddAllUnique
    /// absorbs it.
    /// </summary>
    private static void AddSegmentIntersections(System.Collections.Generic.IList<System.Numerics.Vector2> polygon, ref PointBuffer<System.Numerics.Vector2> points, System.Numerics.Vector2 start,
                            System.Numerics.Vector2 end)
    {
        for (int i = 0; i < polygon.Count; i++)
        {
            int next = i + 1 == polygon.Count ? 0 : i + 1;
            System.Nullable<System.Numerics.Vector2> intersection = IntersectSegments(start, end, polygon[i], polygon[next]);
            if (intersection.HasValue)
                points.Add(intersection.Value);
        }
    }

    /// <summary>
    /// Same edge walk as AddSegmentIntersections, but it stops at the first crossing; an empty
    /// polygon gives false.
    /// </summary>
    private static bool SegmentIntersectsPolygon(System.Collections.Generic.IList<System.Numerics.Vector2> polygon, System.Numerics.Vector2 start, System.Numerics.Vector2 end)
    {
        for (int i = 0; i < polygon.Count; i++)
        {
            int next = i + 1 == polygon.Count ? 0 : i + 1;
            if (IntersectSegments(start, end, polygon[i], polygon[next]).HasValue)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Takes a comparer from the shared pool, or creates one when none is free, sets its centre
    /// from the points, sorts, then returns it. The centre must be set before the sort because
    /// Compare measures angles from it. Ordering by angle around the mean traces a valid outline
    /// when the points form a convex shape, as the intersection of two convex polygons does.
    /// </summary>
    private static void SortByAngle(ref PointBuffer<System.Numerics.Vector2> points)
    {
        AngleComparerPool<AngleComparer> pool = AngleComparerPool<AngleComparer>.GetShared();
        AngleComparer angleComparer;
        if (!pool.TryTake(out angleComparer))
            angleComparer = new AngleComparer();
        angleComparer.ComputeCentroid(ref points);
        points.Sort(angleComparer);
        pool.Return(angleComparer);
    }

    /// <summary>
    /// Narrows the double arguments to float; the mixed overloads narrow only the double side.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 CreateVector(double x, double y)
    {
        return new System.Numerics.Vector2((float)x, (float)y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 CreateVector(double x, float y)
    {
        return new System.Numerics.Vector2((float)x, y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Numerics.Vector2 CreateVector(float x, double y)
    {
        return new System.Numerics.Vector2(x, (float)y);
    }

    /// <summary>
    /// Sign of the cross product of the turn first→second→third, with no tolerance: 0 when exactly
    /// collinear, 1 when positive, 2 when negative. For example, (0,0), (1,0), (1,1) gives value -1
    /// and returns 2.
    /// </summary>
    public static int GetOrientation(System.Numerics.Vector2 first, System.Numerics.Vector2 second, System.Numerics.Vector2 third)
    {
        float value = (second.Y - first.Y) * (third.X - second.X) - (second.X - first.X) * (third.Y - second.Y);
        if (value == 0)
            return 0;
        if (value < 0)
            return 2;
        return 1;
    }

    /// <summary>
    /// Shoelace centroid in one pass over the sequence. Each edge adds its cross product to area
    /// (which reaches twice the signed area) and weighted terms to sumX and sumY; the edge from the
    /// last point back to the first is handled after the enumerator runs out.
    /// </summary>
    public static System.Numerics.Vector2 GetCentroid(System.Collections.Generic.IEnumerable<System.Numerics.Vector2> points)
    {
        float area = 0.0f, sumX = 0.0f, sumY = 0.0f;
        System.Collections.Generic.IEnumerator<System.Numerics.Vector2> enumerator = points.GetEnumerator();
        if (!enumerator.MoveNext())
            return new System.Numerics.Vector2();
        System.Numerics.Vector2 first = enumerator.Current;
        System.Numerics.Vector2 previous = first;
        bool moved;
        // Once MoveNext returns false, the loop runs once more with current set to first, closing
        // the ring. If the last point already equals first, previous equals first and that closing
        // pass is skipped, since it would add zero.
        while ((moved = enumerator.MoveNext()) || first != previous)
        {
            System.Numerics.Vector2 current = moved ? enumerator.Current : first;
            float cross = previous.X * current.Y - current.X * previous.Y;
            area += cross;
            sumX += (previous.X + current.X) * cross;
            sumY += (previous.Y + current.Y) * cross;
            previous = current;
        }
        // Empty input, a single point or collinear points give near-zero area and return the zero
        // vector instead of dividing by it.
        if (Math.Abs(area) < 0.0000001f)
            return new System.Numerics.Vector2();
        // The sums equal 6·A times the centroid while area holds 2·A, so dividing by 3·area yields
        // the centroid; the unit square gives area 2 and sums 3 and 3, hence (0.5, 0.5).
        area *= 3;
        return new System.Numerics.Vector2(sumX / area, sumY / area);
    }

    /// <summary>
    /// Appends to whatever result already holds; the inside tests count points on edges, so
    /// touching vertices are kept.
    /// </summary>
    public static void CollectIntersections(ref PointBuffer<System.Numerics.Vector2> result,
                           System.Collections.Generic.IList<System.Numerics.Vector2> first, System.Collections.Generic.IList<System.Numerics.Vector2> second)
    {
        int i;
        for (i = 0; i < first.Count; i++)
            if (IsPointInPolygon(second, first[i], true))
                AddUnique(ref result, first[i]);
        for (i = 0; i < second.Count; i++)
            if (IsPointInPolygon(first, second[i], true))
                AddUnique(ref result, second[i]);
        int next = 1;
        // next starts at 1 and wraps to 0 after the last vertex, so the closing edge of first is
        // tested too.
        for (i = 0; i < first.Count;)
        {
            // A using variable is read-only and cannot be passed by ref, so the buffer is copied
            // into intersections and that local is filled; each buffer is sized for one crossing
            // per edge of second.
            using (PointBuffer<System.Numerics.Vector2> buffer = new PointBuffer<System.Numerics.Vector2>(second.Count))
            {
                PointBuffer<System.Numerics.Vector2> intersections = buffer;
                AddSegmentIntersections(second, ref intersections, first[i], first[next]);
                AddAllUnique(ref result, ref intersections);
            }
            i++;
            next = i + 1 == first.Count ? 0 : i + 1;
        }
        // Sorting puts the points in order around their mean, so the area routine and the returned
        // array trace an outline.
        SortByAngle(ref result);
    }

    public static System.Numerics.Vector2[] GetIntersectionPolygon(System.Collections.Generic.IList<System.Numerics.Vector2> first, System.Collections.Generic.IList<System.Numerics.Vector2> second)
    {
        using (PointBuffer<System.Numerics.Vector2> buffer = new PointBuffer<System.Numerics.Vector2>(first.Count + second.Count))
        {
            PointBuffer<System.Numerics.Vector2> points = buffer;
            CollectIntersections(ref points, first, second);
            // ToArray copies the points while the buffer is still inside its using block; the span
            // is not used afterwards.
            System.Span<System.Numerics.Vector2> span = points.AsSpan();
            return span.ToArray();
        }
    }

    /// <summary>
    /// Writes each segment's line as a·x + b·y = c and solves both with Cramer's rule. A near-zero
    /// determinant means the lines are parallel or collinear, which returns null even when the
    /// segments overlap.
    /// </summary>
    public static System.Nullable<System.Numerics.Vector2> IntersectSegments(System.Numerics.Vector2 start1, System.Numerics.Vector2 end1, System.Numerics.Vector2 start2, System.Numerics.Vector2 end2)
    {
        float x, y;
        float a1 = end1.Y - start1.Y;
        float b1 = start1.X - end1.X;
        float c1 = a1 * start1.X + b1 * start1.Y,
              a2 = end2.Y - start2.Y,
              b2 = start2.X - end2.X,
              c2 = a2 * start2.X + b2 * start2.Y,
              determinant = a1 * b2 - a2 * b1;
        if (comparer.Equals(determinant, 0f))
            return null;
        x = (b2 * c1 - b1 * c2) / determinant;
        y = (a1 * c2 - a2 * c1) / determinant;
        // The solved point must fall in both segments' bounding boxes, with each bound compared
        // under tolerance so endpoints count. For example, (0,0)–(2,2) and (0,2)–(2,0) give
        // determinant -8 and the point (1, 1).
        if ((Math.Min(start1.X, end1.X) < x || comparer.Equals(Math.Min(start1.X, end1.X), x)) && (Math.Max(start1.X, end1.X) > x ||
            comparer.Equals(Math.Max(start1.X, end1.X), x)) && (Math.Min(start1.Y, end1.Y) < y || comparer.Equals(Math.Min(start1.Y, end1.Y), y)) &&
            (Math.Max(start1.Y, end1.Y) > y || comparer.Equals(Math.Max(start1.Y, end1.Y), y)) && (Math.Min(start2.X, end2.X) < x ||
            comparer.Equals(Math.Min(start2.X, end2.X), x)) && (Math.Max(start2.X, end2.X) > x || comparer.Equals(Math.Max(start2.X, end2.X), x)) &&
            (Math.Min(start2.Y, end2.Y) < y || comparer.Equals(Math.Min(start2.Y, end2.Y), y)) && (Math.Max(start2.Y, end2.Y) > y || comparer.Equals(Math.Max(start2.Y, end2.Y), y)))
            return new System.Numerics.Vector2(x, y);
        return null;
    }

    /// <summary>
    /// Fewer than three collected points give a shoelace sum of 0, so touching or separate polygons
    /// yield area 0.
    /// </summary>
    public static float GetIntersectionArea(System.Collections.Generic.IList<System.Numerics.Vector2> first, System.Collections.Generic.IList<System.Numerics.Vector2> second)
    {
        using (PointBuffer<System.Numerics.Vector2> buffer = new PointBuffer<System.Numerics.Vector2>(first.Count + second.Count))
        {
            PointBuffer<System.Numerics.Vector2> points = buffer;
            CollectIntersections(ref points, first, second);
            return GetPolygonArea(points.AsSpan());
        }
    }

    /// <summary>
    /// Edge crossings are tested first; the vertex containment checks then catch one polygon lying
    /// wholly inside the other, where no edges cross.
    /// </summary>
    public static bool PolygonsIntersect(System.Collections.Generic.IList<System.Numerics.Vector2> first, System.Collections.Generic.IList<System.Numerics.Vector2> second)
    {
        int next = 1;
        for (int i = 0; i < first.Count;)
        {
            if (SegmentIntersectsPolygon(second, first[i], first[next]))
                return true;
            i++;
            next = i + 1 == first.Count ? 0 : i + 1;
        }
        for (int i = 0; i < first.Count; i++)
            if (IsPointInPolygon(second, first[i], true))
                return true;
        for (int i = 0; i < second.Count; i++)
            if (IsPointInPolygon(first, second[i], true))
                return true;
        return false;
    }

    /// <summary>
    /// Winding-angle test: sums the signed angle each edge subtends at the point, which totals
    /// about ±2π inside and 0 outside.
    /// </summary>
    public static bool IsPointInPolygon(System.Collections.Generic.IList<System.Numerics.Vector2> polygon, System.Numerics.Vector2 point, bool includeEdges)
    {
        int i;
        float x = point.X, y = point.Y;
        float currentX, currentY;
        float angleSum = 0.0f;
        // previous starts at the last vertex, so the first edge checked is the closing edge.
        int previous = polygon.Count - 1;
        for (i = 0; i < polygon.Count; i++)
        {
            currentX = polygon[i].X;
            currentY = polygon[i].Y;
            float previousX = polygon[previous].X, previousY = polygon[previous].Y;
            // The point lies on this edge when it sits within the edge's bounding box and is
            // exactly collinear with its ends; such points return includeEdges at once.
            if ((currentX - x) * (x - previousX) >= 0 && (currentY - y) * (y - previousY) >= 0 && (x - currentX) * (previousY - currentY) == (y - currentY) * (previousX - currentX))
                return includeEdges;
            float angle = MathF.Atan2(currentY - y, currentX - x) - MathF.Atan2(previousY - y, previousX - x);
            // Wraps each edge's angle into (-π, π), so a step across the atan2 branch cut is
            // measured the short way.
            if (angle >= MathF.PI)
                angle -= MathF.PI * 2;
            else if (angle <= -MathF.PI)
                angle += MathF.PI * 2;
            angleSum += angle;
            previous = i;
        }
        // Dividing by π and rounding gives ±2 inside and 0 outside; an empty polygon sums to 0 and
        // gives false.
        return (int)MathF.Round(angleSum / MathF.PI) != 0;
    }

    /// <summary>
    /// Shoelace formula, and the absolute value makes vertex direction irrelevant, but the points
    /// must be in outline order. The unit square gives 1; an empty span gives 0 because the loop
    /// never runs, so the modulo by zero is never reached.
    /// </summary>
    public static float GetPolygonArea(System.Span<System.Numerics.Vector2> points)
    {
        int count = points.Length;
        float area = 0.0f;
        for (int i = 0; i < count; i++)
        {
            int next = (i + 1) % count;
            area += points[i].X * points[next].Y;
            area -= points[next].X * points[i].Y;
        }
        return Math.Abs(area / 2);
    }

    /// <summary>
    /// C# % keeps the sign of the dividend, so a negative remainder is shifted up once: -90 becomes
    /// 270, and 725 becomes 5.
    /// </summary>
    public static double NormalizeAngle(double angle)
    {
        angle %= 360.0;
        if (angle < 0.0)
            angle += 360.0;
        return angle;
    }

    public static float NormalizeAngle(float angle)
    {
        angle %= 360.0f;
        if (angle < 0.0f)
            angle += 360.0f;
        return angle;
    }

    /// <summary>
    /// Orders points by their atan2 angle about a stored centre, ascending from -π to π;
    /// ComputeCentroid must run before a sort.
    /// </summary>
    private sealed class AngleComparer : System.Collections.Generic.IComparer<System.Numerics.Vector2>, IResettable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        float centerX;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        float centerY;

        /// <summary>
        /// The centre is the plain mean of the points, not the area centroid that GetCentroid
        /// computes.
        /// </summary>
        public void ComputeCentroid(ref PointBuffer<System.Numerics.Vector2> points)
        {
            centerX = 0.0f;
            centerY = 0.0f;
            foreach (System.Numerics.Vector2 point in points)
            {
                centerX += point.X;
                centerY += point.Y;
            }
            centerX /= points.Count;
            centerY /= points.Count;
        }

        public int Compare(System.Numerics.Vector2 x, System.Numerics.Vector2 y)
        {
            double a = Math.Atan2(x.Y - centerY, x.X - centerX), b = Math.Atan2(y.Y - centerY, y.X - centerX);
            return a.CompareTo(b);
        }

        /// <summary>
        /// Zeroes the stored centre; the next ComputeCentroid overwrites it anyway.
        /// </summary>
        public void ResetCenter()
        {
            centerX = 0.0f;
            centerY = 0.0f;
        }
    }
}
