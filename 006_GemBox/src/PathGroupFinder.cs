/*
 * Splits a region's glyphs into runs of consecutive glyphs whose transformed bounding boxes lie
 * mostly inside one of the region's quads. FindOverlappingRanges walks the glyphs in order and
 * asks GetMaxCoverage for each box's best coverage ratio, collecting inclusive IndexRange values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;

internal static class PathGroupFinder
{
    private static void FindOverlappingRanges(
        TextLayout.Region<ContainerItem> region,
        IList<IndexRange> ranges,
        bool clear)
    {
        if (clear)
            ranges.Clear();

        var rangeStart = -1;
        var index = 0;
        var pointsToCheck = region.GetQuads()
            .Select(k => k.CornerPoints().ToArray())
            .ToArray();

        foreach (var item in region.GetContent().GetGlyphs())
        {
            var bounds = item.GetBounds();
            region.GetTransform().Transform(ref bounds);
            var corners = bounds.CornerPoints().ToArray();

            // A glyph counts as covered at a ratio of 0.2 or more; e.g. glyphs scoring 0.5, 0.1,
            // 0.3, 0.4 yield ranges (0,0) and (2,3).
            if (GetMaxCoverage(pointsToCheck, corners) >= 0.2d)
            {
                if (rangeStart == -1)
                    rangeStart = index;
            }
            else
            {
                if (rangeStart != -1)
                {
                    ranges.Add(new(rangeStart, index - 1));
                    rangeStart = -1;
                }
            }

            index++;
        }

        // A run still open after the last glyph is closed at the final index.
        if (rangeStart == 0)
            ranges.Add(new(0, index - 1));
        else if (rangeStart != -1)
            ranges.Add(new(rangeStart, index - 1));
    }



    /// <summary>
    /// Returns 1 as soon as every corner lies inside one polygon; otherwise returns the largest
    /// share of the box's area that intersects any single polygon.
    /// </summary>
    private static double GetMaxCoverage(Vector2[][] polygons, Vector2[] points)
    {
        foreach (var polygon in polygons)
        {
            if (points.Count(p => PolygonGeometry2.IsPointInPolygon(polygon, p, true)) == points.Length)
                return 1;
        }

        var maxRatio = 0d;
        var area = PolygonGeometry2.GetPolygonArea(points);

        foreach (var polygon in polygons)
        {
            var ratio = PolygonGeometry2.GetIntersectionArea(polygon, points) / area;

            if (maxRatio < ratio)
                maxRatio = ratio;
        }

        return maxRatio;
    }



    private readonly struct IndexRange
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int End;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int Start;

        public IndexRange(int start, int end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// Both ends are inclusive, so the range (2,3) has length 2.
        /// </summary>
        public int Length() => End - Start + 1;
    }
}
