/*
 * Provides 2D geometry helpers over NodeValue points, whose first two components yuy and yuz act
 * as the plane coordinates, and over ExecutionContext contours. The two cross-product helpers and
 * the dot-product helpers feed the intersection and containment tests. Results are rounded or
 * clamped where exact values would leave a segment. LocatePointInPolygon walks a contour once,
 * wrapping around, and toggles an inside flag at each crossing of the point's horizontal line.
 */
using System;
using System.IO.Compression;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

internal static class GeometryUtils
{
    /// <summary>
    /// The message is fetched once, when the type initializes, and reused by every failing
    /// ValidateSmallRange call.
    /// </summary>
    private static readonly string rangeErrorMessage = StringResources.GetString(1104334544);

    public static ExecutionContext WithZCoordinate(ExecutionContext contour, long delta)
    {
        // Builds a new contour rather than editing the input. Each point keeps yuy and yuz and
        // gets delta as its third value.
        var newContour = new ExecutionContext(contour.Count);
        foreach (var point in contour)
        {
            var newPoint = new NodeValue(point.yuy, point.yuz, delta);
            newContour.Add(newPoint);
        }

        return newContour;
    }

    internal static void ValidateSmallRange(int precision)
    {
        // The range -8 to 8 is inclusive at both ends, so 8 passes and 9 throws.
        if (precision < -8 || precision > 8)
        {
            throw new Exception(rangeErrorMessage);
        }
    }

    internal static bool IsNearZero(double a)
    {
        // The tolerance is absolute and inclusive, so exactly 1E-12 counts as near zero.
        return Math.Abs(a) <= 1E-12;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Cross2D(NodeValue p1, NodeValue p2, NodeValue p3)
    {
        // Return the cross product AB x BC.
        // The cross product is a vector perpendicular to AB
        // and BC having length |AB| * |BC| * Sin(theta) and
        // with direction given by the right-hand rule.
        // For two vectors in the X-Y plane, the result is a
        // vector with X and Y components 0 so the Z component
        // gives the vector's length and direction.

        return (double)(p2.yuy - p1.yuy) * (double)(p3.yuz - p2.yuz) - (double)(p2.yuz - p1.yuz) * (double)(p3.yuy - p2.yuy);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Dot2D(NodeValue p1, NodeValue p2, NodeValue p3)
    {
        // The result is positive when AB and BC point less than a right angle apart and zero when
        // they are perpendicular.
        return (double)(p2.yuy - p1.yuy) * (double)(p3.yuy - p2.yuy) + (double)(p2.yuz - p1.yuz) * (double)(p3.yuz - p2.yuz);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Cross2D(Vector22 a, Vector22 b)
    {
        // Pairs a's ajsr with b's ajsq minus the reverse pairing, so swapping a and b negates the
        // result.
        return a.ajsr * b.ajsq - b.ajsr * a.ajsq;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Dot2D(Vector22 a, Vector22 b)
    {
        return a.ajsq * b.ajsq + a.ajsr * b.ajsr;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static long RoundToLong(double a)
    {
        // Inputs at or beyond this magnitude in either direction return long.MaxValue, large
        // negative ones included.
        if (a >= 2.305843009213694E+18 || a <= -2.305843009213694E+18)
        {
            return long.MaxValue;
        }

        // Math.Round defaults to rounding halves to even, so 2.5 gives 2 and 3.5 gives 4.
        return (long)Math.Round(a);
    }

    // Find the point of intersection between
    // the lines p1 --> p2 and p3 --> p4.
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryIntersectSegments(NodeValue p1,
        NodeValue p2, NodeValue p3, NodeValue p4,
        out NodeValue intersection)
    {
        // Get the segments' parameters.
        double dx12 = p2.yuy - p1.yuy;
        double dy12 = p2.yuz - p1.yuz;
        double dx34 = p4.yuy - p3.yuy;
        double dy34 = p4.yuz - p3.yuz;

        // Solve for t1
        double denominator = (dy12 * dx34 - dx12 * dy34);
        // A zero denominator means the lines are parallel or collinear, or a segment has zero
        // length, so no single point exists.
        if (denominator == 0)
        {
            intersection = default;
            return false;
        }
        // t1 is the position along p1 to p2, and the clamping below keeps the result on that
        // segment even when it lies off p3 to p4. For example, p1 (0,0), p2 (10,0), p3 (5,-5) and
        // p4 (5,5) give denominator -100, t1 0.5 and the point (5,0). Clamped results keep the
        // endpoint's third value, while computed ones get 0.
        var t1 = ((p1.yuy - p3.yuy) * dy34 + (p3.yuz - p1.yuz) * dx34) /
            denominator;
        if (t1 <= 0)
        {
            intersection = p1;
        }
        else if (t1 >= 1)
        {
            intersection = p2;
        }
        else
        {
            // Find the point of intersection.
            intersection = new NodeValue(p1.yuy + dx12 * t1, p1.yuz + dy12 * t1, 0d);
        }

        return true;
    }

    // Return true if the segments intersect.
    internal static bool SegmentsIntersect(NodeValue a1, NodeValue a2, NodeValue b1, NodeValue b2, bool intersectActual)
    {
        // This mode counts touching as intersecting, since zero side products pass. It still
        // returns false when all four tests are zero, which means the segments are collinear.
        if (intersectActual)
        {
            double da = Cross2D(a1, b1, b2);
            double db = Cross2D(a2, b1, b2);
            if (da * db > 0) return false;
            double dtx = Cross2D(b1, a1, a2);
            double dty = Cross2D(b2, a1, a2);
            if (dtx * dty > 0) return false;

            return (da != 0 || db != 0 || dtx != 0 || dty != 0);
        }
        // Otherwise each segment must strictly straddle the other's line, so shared endpoints and
        // touches do not count.
        double da2 = Cross2D(a1, b1, b2);
        double db2 = Cross2D(a2, b1, b2);
        double dtx2 = Cross2D(b1, a1, a2);
        double dty2 = Cross2D(b2, a1, a2);

        return da2 * db2 < 0 && dtx2 * dty2 < 0;
    }

    // Find the nearest point to P on this segment.
    public static NodeValue ClosestPointOnSegment(NodeValue P, NodeValue segP1, NodeValue segP2)
    {
        // A zero-length segment has no direction to project on, so its single point is returned.
        if ((segP1.yuy == segP2.yuy) && (segP1.yuz == segP2.yuz)) return segP1;

        // Get the segment's parameters.
        double dx = segP2.yuy - segP1.yuy;
        double dy = segP2.yuz - segP1.yuz;

        // Find the projection of the point onto the segment.
        double t = ((P.yuy - segP1.yuy) * dx + (P.yuz - segP1.yuz) * dy) / (dx * dx + dy * dy);
        if (t < 0) t = 0;
        else if (t > 1) t = 1;
        return new NodeValue(segP1.yuy + Math.Round(t * dx), segP1.yuz + Math.Round(t * dy), 0d);
    }

    public static PointContainment2 LocatePointInPolygon(NodeValue aPoint, ExecutionContext privContour)
    {
        int cnt = privContour.Count;
        if (cnt < 3) return PointContainment2.IsOutside;

        // The walk starts at the first vertex off the point's horizontal line. If every vertex is
        // on it, the contour has no area and the point counts as outside.
        int pos;
        for (pos = 0; pos < cnt; pos++)
        {
            if (privContour[pos].yuz != aPoint.yuz)
                break;
        }
        if (pos == cnt) return PointContainment2.IsOutside;

        bool startMoreThan = privContour[pos].yuz < aPoint.yuz;
        bool startedMoreThan = startMoreThan;
        bool res = false;
        // The scan runs from pos + 1 to the end, then wraps to run from 0 up to pos.
        int loopStart = pos + 1;
        int loopEnd = cnt;
        while (true)
        {
            if (loopStart == loopEnd)
            {
                if (loopEnd == 0 || pos == 0)
                    break;
                else
                {
                    loopEnd = pos;
                    loopStart = 0;
                }
            }

            if (startMoreThan)
            {
                // Vertices that stay on the same side of the horizontal line are skipped, because
                // only a side change can cross it.
                while (loopStart < loopEnd && privContour[loopStart].yuz < aPoint.yuz)
                    loopStart++;

                if (loopStart == loopEnd)
                {
                    continue;
                }
            }
            else
            {
                while (loopStart < loopEnd && privContour[loopStart].yuz > aPoint.yuz)
                    loopStart++;

                if (loopStart == loopEnd)
                {
                    continue;
                }
            }

            // start moved
            var P = privContour[loopStart];
            NodeValue prevP;
            if (loopStart > 0) prevP = privContour[loopStart - 1];
            else prevP = privContour[cnt - 1];

            if (P.yuz == aPoint.yuz)
            {
                // A vertex on the line reports IsOn if it equals the point or sits on a horizontal
                // edge spanning the point. Otherwise the scan moves on without flipping sides.
                if (P.yuy == aPoint.yuy || (P.yuz == prevP.yuz) && ((aPoint.yuy < prevP.yuy) != (aPoint.yuy < P.yuy)))
                    return PointContainment2.IsOn;
                // else start switch
                loopStart++;
                if (loopStart != pos) continue;
                break;
            }

            if (aPoint.yuy >= P.yuy || aPoint.yuy >= prevP.yuy)
            {
                // An edge lying wholly on the lower-yuy side of the point crosses the ray, so the
                // flag is toggled. When the point falls between the edge's ends, the sign of the
                // cross product decides, and zero means the point is on the edge.
                if (aPoint.yuy > prevP.yuy && aPoint.yuy > P.yuy)
                {
                    // is crossing, count
                    res = !res;
                }
                else
                {
                    double det = Cross2D(prevP, P, aPoint);
                    if (det == 0) return PointContainment2.IsOn;
                    if ((det < 0) == startMoreThan)
                    {
                        res = !res;
                    }
                }
            }

            startMoreThan = !startMoreThan;
            loopStart++;
        }

        // If the scan ended on a different side than it began, the edge closing the loop back to
        // the start is tested the same way.
        if (startMoreThan != startedMoreThan)
        {
            if (loopStart == cnt) loopStart = 0;
            double det;
            if (loopStart == 0)
            {
                // check last and first
                det = Cross2D(privContour[cnt - 1], privContour[0], aPoint);
            }
            else
            {
                det = Cross2D(privContour[loopStart - 1], privContour[loopStart], aPoint);
            }
            if (det == 0) return PointContainment2.IsOn;
            if ((det < 0) == startMoreThan)
            {
                res = !res;
            }
        }

        // An odd number of crossings leaves res true, which means the point is inside.
        if (!res)
        {
            return PointContainment2.IsOutside;
        }
        else
        {
            return PointContainment2.IsInside;
        }
    }
}
