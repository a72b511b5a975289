/*
 * Turns paths into stroke outlines, either solid or dashed. A non-positive width returns ag.fgq()
 * at once, and a pattern with fewer than two entries falls back to the solid overload. For
 * dashing, each simple path is walked segment by segment, with the pattern lengths scaled by
 * strokeWidth. The walk alternates between dash pieces, which are handed to awi.pna, and gaps,
 * which are dropped; pmz then builds the outline from everything that was added.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal static class PathDashExtensions
{
    public static IArgumentSet GenerateOutline(this IArgumentSet paths, float strokeWidth, Matrix3x2 transform) =>
        paths.GenerateOutline(strokeWidth, transform, kt.Square, yf.Butt);

    public static IArgumentSet GenerateOutline(
        this IArgumentSet paths, float strokeWidth, Matrix3x2 transform,
        kt cap, yf join
    )
    {
        if (strokeWidth <= 0)
            return ag.fgq();

        awi path = new awi(20, 0.25f);
        path.pna(paths, cap, join);
        return path.pmz(strokeWidth, transform);
    }

    public static IArgumentSet GenerateOutline(this IArgumentSet paths, float strokeWidth, Matrix3x2 transform, ReadOnlySpan<float> dashes) =>
        paths.GenerateOutline(strokeWidth, transform, dashes, false);

    public static IArgumentSet GenerateOutline(this IArgumentSet paths, float strokeWidth, Matrix3x2 transform, ReadOnlySpan<float> dashes, bool enableGaps) =>
        paths.GenerateOutline(strokeWidth, transform, dashes, enableGaps, kt.Square, yf.Butt);

    public static IArgumentSet GenerateOutline(this IArgumentSet paths, float strokeWidth, Matrix3x2 transform, ReadOnlySpan<float> dashes, kt cap, yf join) =>
        paths.GenerateOutline(strokeWidth, transform, dashes, false, cap, join);

    public static IArgumentSet GenerateOutline(this IArgumentSet paths, float strokeWidth, Matrix3x2 transform,
        ReadOnlySpan<float> dashes, bool enableGaps, kt cap, yf join
    )
    {
        if (strokeWidth <= 0)
            return ag.fgq();

        if (dashes.Length < 2)
            return paths.GenerateOutline(strokeWidth, transform, cap, join);

        IEnumerable<ee> simplePaths = paths.__n4918eab027ad2655c7047b8d();
        awi path = new awi(20, 0.25f);
        List<Argument> points = new List<Argument>();

        foreach (ee simplePath in simplePaths)
        {
            // With enableGaps set, the first pattern entry is a gap instead of a dash. The pattern
            // restarts at entry 0 for every simple path.
            bool open = !enableGaps;
            float pendingDashWidth = dashes[0] * strokeWidth;
            int dashIndex = 0;

            ReadOnlySpan<Argument> pathPoints = simplePath.__n389f1cb6629abfc745c7952c().Span;
            int pointsLength = pathPoints.Length;

            // When __n95312dddf3a89ba445f1a355 returns false, the wrap-around segment from the
            // last point back to the first is not walked.
            if (!simplePath.__n95312dddf3a89ba445f1a355())
                --pointsLength;

            int i = 0;
            Vector2 start = (Vector2) pathPoints[0];

            while (i < pointsLength)
            {
                int nextIndex = (i + 1) % pathPoints.Length;

                Vector2 end = (Vector2) pathPoints[nextIndex];

                float dist = Vector2.Distance(start, end);

                // The current pattern entry ends inside this segment. The code emits the piece up
                // to the split point, flips between dash and gap, and keeps the rest of the
                // segment. Example: width 2, pattern {3, 1}, segment (0,0)-(10,0). This gives a
                // dash to (6,0) and a gap to (8,0), and the last 2 units begin the next dash.
                if (dist > pendingDashWidth)
                {
                    float ratio = pendingDashWidth / dist;

                    // We need to stop mid-segment.
                    Vector2 splitPoint = start * (1 - ratio) + end * ratio;
                    points.Add((Argument) start);
                    points.Add((Argument) splitPoint);

                    if (open)
                    {
                        path.pna(new ReadOnlySpan<Argument>(points.ToArray()), cap, join);
                    }

                    open = !open;
                    points.Clear();
                    start = splitPoint;

                    dashIndex = (dashIndex + 1) % dashes.Length;
                    pendingDashWidth = dashes[dashIndex] * strokeWidth;
                }
                else if (dist <= pendingDashWidth)
                {
                    // The whole segment fits into what is left of the current entry. Its start
                    // point is kept and the remaining length shrinks by the segment's length.
                    points.Add((Argument) start);
                    start = end;
                    i++;
                    pendingDashWidth -= dist;
                }
            }

            // Ends the last unfinished piece at the path's end point; when the wrap-around segment
            // is walked, that is the first point.
            if (points.Count > 0)
            {
                if (simplePath.__n95312dddf3a89ba445f1a355())
                    points.Add(pathPoints[0]);
                else
                    points.Add(pathPoints[pathPoints.Length - 1]);

                if (open)
                    path.pna(new ReadOnlySpan<Argument>(points.ToArray()), cap, join);

                points.Clear();
            }
        }

        return path.pmz(strokeWidth, transform);
    }
}
