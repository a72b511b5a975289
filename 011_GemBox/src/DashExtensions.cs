/*
 * Turns a path into a stroked outline shape, either solid or broken into dashes. Every public
 * overload ends in the private core or in the solid overload. Dash and gap lengths are multiples
 * of the stroke width. Entries at even pattern indices are drawn and entries at odd indices are
 * gaps. The core walks each point group edge by edge, splits edges where a dash or gap ends, and
 * adds the drawn pieces to one Path2DToOutlineConverter. Convert then builds the result.
 */
using System;
using System.Collections.Generic;

internal static class DashExtensions
{
    public static IShape DashPath(this IShape path, float width, System.Numerics.Matrix3x2 transform)
    {
        return path.DashPath(width, transform, LineCap4.Square, LineJoin.Butt);
    }

    public static IShape DashPath(this IShape path, float width, System.Numerics.Matrix3x2 transform, LineCap4 cap, LineJoin join)
    {
        // A zero or negative width gives an empty shape, not an exception.
        if (width <= 0F)
        {
            return ShapeFactory.CreateEmpty();
        }

        var converter = new Path2DToOutlineConverter(20F, 0.25F);

        converter.AddPath(path, cap, join);

        return converter.Convert(width, transform);
    }

    public static IShape DashPath(this IShape path, float width, System.Numerics.Matrix3x2 transform, ReadOnlySpan<float> dashes)
    {
        return path.DashPath(width, transform, dashes, false);
    }

    public static IShape DashPath(this IShape path, float width, System.Numerics.Matrix3x2 transform, ReadOnlySpan<float> dashes, bool compoundDash)
    {
        return path.DashPath(width, transform, dashes, compoundDash, LineCap4.Square, LineJoin.Butt);
    }

    public static IShape DashPath(this IShape path, float width, System.Numerics.Matrix3x2 transform, ReadOnlySpan<float> dashes, LineCap4 cap, LineJoin join)
    {
        return path.DashPath(width, transform, dashes, false, cap, join);
    }

    public static IShape DashPath(this IShape path, float width, System.Numerics.Matrix3x2 transform, ReadOnlySpan<float> dashes, float dashOffset, LineCap4 cap, LineJoin join)
    {
        // With fewer than two entries there is no pattern to shift, and a zero offset changes
        // nothing, so the offset is dropped.
        if (dashes.Length < 2 || dashOffset == 0F)
        {
            return path.DashPath(width, transform, dashes, false, cap, join);
        }

        var sum = 0F;

        // Normalize dash offset so that it is relative to dashes sum.

        for (var i = 0; i < dashes.Length; i++)
        {
            sum += dashes[i];
        }

        // A pattern whose entries sum to zero or less cannot be normalized by the modulo below, so
        // the offset is ignored.
        if (sum <= 0F)
        {
            return path.DashPath(width, transform, dashes, false, cap, join);
        }

        // See: https://github.com/mono/skia/blob/026c26ec0eaefb18b8c44b2d833beb026d01432d/src/core/SkDashPath.cpp#L119
        var normalizedDashOffset = ((dashOffset % sum) + sum) % sum;

        var index = 0;

        // Skip current dash index, because we will start with it.

        while (normalizedDashOffset != 0F && normalizedDashOffset >= dashes[index])
        {
            normalizedDashOffset -= dashes[index];
            index = (index + 1) % dashes.Length;
        }

        // Reduce current dash by remaining dash offset length, because we will have several full dashes,
        // where the first one will have reduced length, that is portion of the original dash length.

        return path.DashPath(
            width,
            transform,
            dashes,
            index,
            (index & 1) is 0,
            dashes[index] - normalizedDashOffset,
            cap,
            join);
    }

    public static IShape DashPath(this IShape path, float width, System.Numerics.Matrix3x2 transform, ReadOnlySpan<float> dashes, bool compoundDash, LineCap4 cap, LineJoin join)
    {
        // A compound dash starts in the undrawn state, so the first entry acts as a gap.
        return path.DashPath(
            width,
            transform,
            dashes,
            0,
            !compoundDash,
            dashes.Length > 0 ? dashes[0] : 0F,
            cap,
            join);
    }

    private static IShape DashPath(this IShape path, float width, System.Numerics.Matrix3x2 transform, ReadOnlySpan<float> dashes, int dashIndex, bool dashStarted, float dashLength, LineCap4 cap, LineJoin join)
    {
        if (width <= 0F)
        {
            return ShapeFactory.CreateEmpty();
        }

        // A pattern of fewer than two entries falls back to a solid stroke.
        if (dashes.Length < 2)
        {
            return path.DashPath(width, transform, cap, join);
        }

        var points = path.GetSegments();
        var converter = new Path2DToOutlineConverter(20F, 0.25F);
        var pts = new List<CurvePoint>();

        foreach (var group in points)
        {
            // The start state, pattern index and length are reset for every group, so the pattern
            // does not carry over from one subpath to the next.
            var started = dashStarted;

            var realDashLen = dashLength * width;
            var index = dashIndex;

            var groupSpan = group.GetPoints().Span;
            var count = groupSpan.Length;
            var isClosed = group.IsClosed();

            // An open group has one edge fewer than its points. A closed group also walks the edge
            // from the last point back to the first.
            if (!isClosed)
            {
                count -= 1;
            }

            System.Numerics.Vector2 nextPoint = groupSpan[0];

            for (var i = 0; i < count;)
            {
                var nextIndex = (i + 1) % groupSpan.Length;

                System.Numerics.Vector2 nextPoint1 = groupSpan[nextIndex];
                var dist = System.Numerics.Vector2.Distance(nextPoint, nextPoint1);

                // Example with width 2 and dashes {3,1}: the dash lasts 6 and the gap lasts 2. On
                // an edge from (0,0) to (10,0), the first split falls at 6/10, giving p = (6,0),
                // and the drawn piece from (0,0) to (6,0) is added.
                if (dist > realDashLen)
                {
                    var dist1 = realDashLen / dist;
                    var p = nextPoint * (1F - dist1) + nextPoint1 * dist1;

                    pts.Add(nextPoint);
                    pts.Add(p);

                    if (started)
                    {
                        converter.AddPath(pts.ToArray(), cap, join);
                    }

                    started = !started;
                    pts.Clear();

                    nextPoint = p;
                    index = (index + 1) % dashes.Length;
                    realDashLen = dashes[index] * width;

                    // No need to increment i.
                }
                else if (dist <= realDashLen)
                {
                    pts.Add(nextPoint);
                    nextPoint = nextPoint1;
                    i++;

                    // The whole edge fits, so the next edge uses only the length that is left in
                    // the current dash or gap.
                    realDashLen -= dist;
                }
            }

            // Leftover points make a piece cut short by the path's end. It is closed with the
            // first point for a closed group, or the last point for an open one. In the example,
            // (8,0) to (10,0) is added because a dash is active.
            if (pts.Count > 0)
            {
                if (isClosed)
                {
                    pts.Add(groupSpan[0]);
                }
                else
                {
                    pts.Add(groupSpan[groupSpan.Length - 1]);
                }

                if (started)
                {
                    converter.AddPath(pts.ToArray(), cap, join);
                }

                pts.Clear();
            }
        }

        return converter.Convert(width, transform);
    }
}
