/*
 * Polyline utilities built on Vector2Helpers. ResampleByDistance places points at equal arc-length
 * steps along the line. RemoveDuplicates drops consecutive nearly-equal points. Simplify runs
 * Ramer–Douglas–Peucker: it first removes duplicates, then recursively keeps the point farthest
 * from each section's chord while that distance exceeds the tolerance.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class PolylineHelper
{
    /// <summary>
    /// Walks segment by segment, carrying leftDist, the distance covered since the last emitted
    /// point. For (0,0) to (10,0) with an interval of 4, the points emitted are (4,0) and (8,0);
    /// leftDist ends at 2, and (10,0) is then appended as the last point. The result always starts
    /// with the first input point.
    /// </summary>
    public static List<Vector2> ResampleByDistance(List<Vector2> points, float intervalDistance)
    {
        if (points == null)
            throw new ArgumentNullException(nameof(points));

        // With a non-positive interval the inner while loop would never finish, and the division
        // by the interval would be meaningless.
        if (intervalDistance <= 1.2e-12f)
            throw new InvalidOperationException($"The provided {nameof(intervalDistance)} ({intervalDistance}) must be greater than {1.2e-12f}.");

        var results = new List<Vector2>();

        if (points.Count > 0) {
            var lastDestPoint = points[0];
            results.Add(lastDestPoint);

            var leftDist = 0f;

            for (int i = 1; i < points.Count; i++) {
                var prevPoint = points[i - 1];
                var currPoint = points[i];
                var dist = Vector2Helpers.Distance(prevPoint, currPoint);

                // The comparison is strict, so a point landing exactly on an interval boundary is
                // not emitted here; the distance is carried into leftDist instead.
                if (leftDist + dist > intervalDistance) {
                    var segDist = intervalDistance - leftDist;
                    lastDestPoint = Vector2Helpers.Interpolate(prevPoint, currPoint, segDist / dist);
                    results.Add(lastDestPoint);

                    var currDist = dist - segDist;
                    // Emits any further points that fit on the same segment. Each point is placed
                    // at fraction (dist - currDist) / dist along the segment.
                    while (currDist > intervalDistance) {
                        currDist -= intervalDistance;
                        var point = Vector2Helpers.Interpolate(prevPoint, currPoint, (dist - currDist) / dist);
                        if (!Vector2Helpers.IsNearlyEqual(point, lastDestPoint)) {
                            results.Add(point);
                            lastDestPoint = point;
                        }
                    }

                    leftDist = currDist;
                } else {
                    leftDist += dist;
                }
            }

            // The last input point is kept unless the final emitted point already coincides with
            // it.
            var lastPoint = points[^1];
            if (!Vector2Helpers.IsNearlyEqual(lastDestPoint, lastPoint))
                results.Add(lastPoint);
        }

        return results;
    }

    /// <summary>
    /// Compares each point with the last kept point, not just its neighbour, so a run of
    /// nearly-equal points collapses to its first point. When nothing is removed, the same list
    /// instance is returned; otherwise a new list sized to the survivors is built.
    /// </summary>
    public static List<Vector2> RemoveDuplicates(List<Vector2> points)
    {
        if (points.Count < 2)
            return points;

        var prevPoint = points[0];
        int prevIndex = 0, nextIndex = points.Count;
        for (int i = 1; i < nextIndex; i++) {
            var currentPoint = points[i];
            if (Vector2Helpers.IsNearlyEqual(prevPoint, currentPoint))
                prevIndex++;
            else
                prevPoint = currentPoint;
        }

        if (prevIndex == 0)
            return points;

        var res = new List<Vector2>(nextIndex - prevIndex);
        prevPoint = points[0];
        res.Add(prevPoint);
        for (int i = 1; i < nextIndex; i++) {
            var currentPoint = points[i];
            if (!Vector2Helpers.IsNearlyEqual(prevPoint, currentPoint)) {
                res.Add(currentPoint);
                prevPoint = currentPoint;
            }
        }

        return res;
    }

    /// <summary>
    /// Always returns a new list, even for fewer than 3 points. Both endpoints are always kept.
    /// Indices are collected in recursion order, so they are sorted before the points are gathered.
    /// </summary>
    public static List<Vector2> Simplify(List<Vector2> points, float tolerance)
    {
        if (points == null)
            throw new ArgumentNullException(nameof(points));

        points = RemoveDuplicates(points);
        if (points.Count < 3)
            return new List<Vector2>(points);

        var keepAbsolute = new List<int>(Math.Max(points.Count / 2, 16));
        keepAbsolute.Add(0);
        keepAbsolute.Add(points.Count - 1);

        SimplifySection(points, tolerance, 0, points.Count - 1, keepAbsolute);
        keepAbsolute.Sort();

        var simplifiedPoints = new List<Vector2>(keepAbsolute.Count);
        foreach (int index in keepAbsolute)
            simplifiedPoints.Add(points[index]);

        return simplifiedPoints;
    }

    /// <summary>
    /// Sections with fewer than 3 points have no interior point. Interior indices start at
    /// startIndex + 1, which is at least 1, so maxDistIndex == 0 means no point exceeded the
    /// tolerance. The tolerance is compared with a plain perpendicular distance. When the chord has
    /// zero length, the distance to the start point is used instead.
    /// </summary>
    private static void SimplifySection(List<Vector2> points, float tolerance, int startIndex, int endIndex, List<int> keepIndexes)
    {
        if (endIndex - startIndex + 1 < 3)
            return;

        var startPoint = points[startIndex];
        var endPoint = points[endIndex];

        var lineLength = Vector2Helpers.Distance(startPoint, endPoint);
        var aXY = startPoint.X * endPoint.Y - endPoint.X * startPoint.Y;

        var maxDistSquared = tolerance;
        var maxDistIndex = 0;

        for (var index = startIndex + 1; index < endIndex; ++index) {
            var distSquared = lineLength > 0f
                ? GetDistanceToLine(startPoint, endPoint, lineLength, aXY, points[index])
                : Vector2Helpers.Distance(startPoint, points[index]);
            if (distSquared > maxDistSquared) {
                maxDistSquared = distSquared;
                maxDistIndex = index;
            }
        }

        if (maxDistIndex != 0) {
            keepIndexes.Add(maxDistIndex);
            // The farthest point ends one half and starts the next, so both halves share it as an
            // endpoint.
            SimplifySection(points, tolerance, startIndex, maxDistIndex, keepIndexes);
            SimplifySection(points, tolerance, maxDistIndex, endIndex, keepIndexes);
        }
    }

    /// <summary>
    /// Twice the triangle area (a cross product) divided by the chord length gives the
    /// perpendicular distance. aXY is the part that depends only on the chord, computed once per
    /// section. For chord (0,0) to (4,0) and point (2,3): |0 + 12 + 0 - 0 - 0| / 4 = 3.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float GetDistanceToLine(Vector2 start, Vector2 end, float length, float aXY, Vector2 point)
    {
        return Math.Abs(aXY
                        + end.X * point.Y
                        + point.X * start.Y
                        - point.X * end.Y
                        - start.X * point.Y) / length;
    }
}
