/*
 * Replays a geometry's segments into a builder while merging runs of line segments into fitted
 * curves. A line is buffered as points when joinLines is set or its afuk flag is true. Every other
 * segment, including an unbuffered line, first flushes the buffer so the output keeps the input
 * order. currentPoint holds the end of the last emitted segment and becomes the first point of the
 * next run. FlushPoints simplifies a run with simplifyTolerance through PointListUtil.lmj, fits it
 * through CurveSubdivider.ajko at curveTolerance, and emits each piece with the builder call used
 * for Bezier segments.
 */
using System.Collections.Generic;
using System.Numerics;

internal static class PathFlattener
{
    public static PathGeometry4.PathBuilder2 EmitPath(PathGeometry4 geometry, PathGeometry4.PathBuilder2 builder, bool joinLines, float simplifyTolerance, float curveTolerance)
    {
        var points = new List<Vector2>();

        // Starts at the origin, so a run before any figure begins at (0, 0).
        var currentPoint = default(Vector2);

        using (var segments = geometry.afsh())
        {
            while (segments.MoveNext())
            {
                var segment = segments.Current;
                var kind = segment.afyo();
                switch (kind)
                {
                    case PathGeometry4.SegmentKind.Figure:
                        // Flushing here keeps a pending run from joining across figures.
                        FlushPoints(points, builder, simplifyTolerance, curveTolerance);
                        var figure = (PathGeometry4.PathFigure)segment;
                        currentPoint = figure.aftm();

                        builder.__nb6828f4e9d8819b461cbab4f(currentPoint, figure.aftn(), figure.afto()
                        );
                        break;

                    case PathGeometry4.SegmentKind.Line:
                        var line = (PathGeometry4.LineSegment)segment;

                        if (joinLines || line.afuk())
                        {
                            // A run opens with the point it starts from. While buffering,
                            // currentPoint is left unchanged, because the list's last point
                            // already holds the run's end.
                            if (points.Count == 0)
                            {
                                points.Add(currentPoint);
                            }

                            points.Add(line.afui());
                        }
                        else
                        {
                            FlushPoints(points, builder, simplifyTolerance, curveTolerance);
                            currentPoint = line.afui();

                            builder.__n78b85eecddfe24352bcd92d1(currentPoint,
                                line.afuj(),
                                line.afuk()
                            );
                        }

                        break;

                    case PathGeometry4.SegmentKind.QuadraticBezier:
                        FlushPoints(points, builder, simplifyTolerance, curveTolerance);
                        var quadratic = (PathGeometry4.QuadraticSegment)segment;
                        currentPoint = quadratic.afzu();

                        builder.__n09ef0c2cc00747c1c8947668(quadratic.afzt(),
                            currentPoint,
                            quadratic.afzv(),
                            quadratic.afzw()
                        );

                        break;

                    case PathGeometry4.SegmentKind.Bezier:
                        FlushPoints(points, builder, simplifyTolerance, curveTolerance);
                        var bezier = (PathGeometry4.BezierSegment)segment;
                        currentPoint = bezier.afza();

                        builder.__n030b24ccc171a68ad6a6c9e0(bezier.afyy(),
                            bezier.afyz(),
                            currentPoint,
                            bezier.afzb(),
                            bezier.afzc()
                        );

                        break;

                    case PathGeometry4.SegmentKind.Arc:
                        FlushPoints(points, builder, simplifyTolerance, curveTolerance);
                        var arc = (PathGeometry4.ArcSegment)segment;
                        currentPoint = arc.afwv();

                        builder.__nfb2205eafab973e0ce48e793(arc.afwu(),
                            currentPoint,
                            arc.afww(),
                            arc.afwx(),
                            arc.afwy(),
                            arc.afwz(),
                            arc.afxa()
                        );

                        break;
                }
            }
        }

        // Emits a run that reaches the end of the geometry.
        FlushPoints(points, builder, simplifyTolerance, curveTolerance);

        return builder;
    }

    static void FlushPoints(List<Vector2> points, PathGeometry4.PathBuilder2 builder, float simplifyTolerance, float curveTolerance)
    {
        if (points.Count <= 0)
            return;

        // Runs of three or more points are simplified and refitted as curves.
        if (points.Count > 2)
        {
            foreach (var curve in CurveSubdivider.ajko(PointListUtil.lmj(points, simplifyTolerance), curveTolerance))
            {
                builder.__n030b24ccc171a68ad6a6c9e0(curve.Control1, curve.Control2, curve.End, true, false);
            }
        }
        else
        {
            // Every run holds at least its start point and one end point, so two points form a
            // single line to points[1].
            builder.__n78b85eecddfe24352bcd92d1(points[1], true, false);
        }

        // Clearing lets the next run start empty so that it picks up a fresh start point.
        points.Clear();
    }
}
