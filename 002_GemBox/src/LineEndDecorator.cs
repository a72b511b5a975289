/*
 * Builds path geometry for a shape and can add start and end decorations: arrow, triangle,
 * stealth, oval or diamond. The main path method builds the base paths from the resource bundle.
 * For the end it takes the last three segments of the last path in reverse; for the start it takes
 * the first three segments of the first path. When the decoration's height reaches past the
 * neighbouring point, the line is shortened toward the decoration, and each decoration is appended
 * as its own path. GetBounds evaluates the bundle's options with parameters from the given
 * rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal sealed class LineEndDecorator : PathGeometryBase
{
    /// <summary>
    /// May be null; GetBounds then returns the context rectangle unchanged.
    /// </summary>
    readonly ResourceBundle bundle;

    public LineEndDecorator(ResourceBundle mark, IDictionary<string, double> root) : base(root)
    {
        this.bundle = mark;
    }

    private Decoration startDecoration;

    public Decoration GetStartDecoration()
    {
        return startDecoration;
    }

    public void SetStartDecoration(Decoration value)
    {
        this.startDecoration = value;
    }

    private Decoration endDecoration;

    public Decoration GetEndDecoration()
    {
        return endDecoration;
    }

    public void SetEndDecoration(Decoration value)
    {
        this.endDecoration = value;
    }

    private static void AddLineEnding(PathGeometry4.PathBuilder2 figures, Decoration type, Vector2 start, double angle)
    {
        // Width is halved to give the offset on each side of the axis; height is the depth back
        // from the tip.
        float width = (float)type.mdo() / 2f;
        var height = (float)type.mdq();

        switch (type.mds())
        {
            // Open shape: tip, one wing, back to the tip, then the other wing, with each wing
            // rotated about the tip.
            case DecorationKind2.Arrow:
            {
                Vector2 v1 = new Vector2(start.X + width, start.Y - height);
                Vector2 v2 = new Vector2(start.X - width, start.Y - height);

                figures.__nb6828f4e9d8819b461cbab4f(start, true, false)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v1, angle), true, false)
                       .__n78b85eecddfe24352bcd92d1(start, true, false)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v2, angle), true, false);

                break;
            }
            // Closed outline of the tip and the two rotated wing points.
            case DecorationKind2.Triangle:
            {
                Vector2 v1 = new Vector2(start.X + width, start.Y - height);
                Vector2 v2 = new Vector2(start.X - width, start.Y - height);

                figures.__nb6828f4e9d8819b461cbab4f(start, true, true)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v1, angle), true, false)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v2, angle), true, false);
                break;
            }
            case DecorationKind2.Stealth:
            {
                Vector2 v1 = new Vector2(start.X + width, start.Y - height);
                // The extra point sits on the axis at half the height, giving the notched back.
                Vector2 v2 = new Vector2(start.X + 0, start.Y - height / 2);
                Vector2 v3 = new Vector2(start.X - width, start.Y - height);

                figures.__nb6828f4e9d8819b461cbab4f(start, true, true)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v1, angle), true, false)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v2, angle), true, false)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v3, angle), true, false);
                break;
            }
            case DecorationKind2.Oval:
            {
                // Both radii are half of the smaller of height and full width, e.g. height 6 and
                // width 10 give 3 by 3, placed at the tip point.
                var size = new DoubleSize(Math.Min(height, type.mdo()) / 2d, Math.Min(height, type.mdo()) / 2d);
                figures.afve(start, size, true, true);
                break;
            }
            case DecorationKind2.Diamond:
            {
                // Diamond centred on the tip: axis points at ±height/2, side points at ±width; the
                // figure starts at the centre and returns to v1.
                Vector2 v1 = new Vector2(start.X, start.Y - height / 2);
                Vector2 v2 = new Vector2(start.X + width, start.Y);
                Vector2 v3 = new Vector2(start.X, start.Y + height / 2);
                Vector2 v4 = new Vector2(start.X - width, start.Y);
                figures.__nb6828f4e9d8819b461cbab4f(start, true, true)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v1, angle), true, false)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v2, angle), true, false)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v3, angle), true, false)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v4, angle), true, false)
                       .__n78b85eecddfe24352bcd92d1(RotatePoint(start, v1, angle), true, false);
                break;
            }
        }
    }

    /// <summary>
    /// Turns p about the pivot by angle radians; e.g. (1, 0) about the origin by π/2 gives about
    /// (0, 1).
    /// </summary>
    private static Vector2 RotatePoint(Vector2 pivot, Vector2 p, double angle)
    {
        Vector2 p0 = new Vector2(p.X - pivot.X, p.Y - pivot.Y);
        Vector2 p1 = GeometryHelpers.CreateVector(
            p0.X * Math.Cos(angle) - p0.Y * Math.Sin(angle),
            p0.X * Math.Sin(angle) + p0.Y * Math.Cos(angle));
        return new Vector2(p1.X + pivot.X, p1.Y + pivot.Y);
    }

    private static PathGeometry4 CreateLineEndingPath(Decoration type, Vector2 start, double angle)
    {
        var figures = new PathGeometry4().afsg()
            .__n43fbeb0b864d6b42c410ccdc(FillRule2.Nonzero);

        // All shapes are built unrotated, pointing along −Y from the tip, and each point is
        // rotated by angle.
        AddLineEnding(figures, type, start, angle);

        return figures.__nf28eb370c7df9fabe4d34c9d();
    }

    private static double GetSegmentAngle(PathGeometry4.PathSegment segment, Vector2 lastPoint, double t)
    {
        Vector2 end;

        switch (segment.afyo())
        {
            case PathGeometry4.SegmentKind.Figure:
            case PathGeometry4.SegmentKind.Line:
                end = segment.afyr();
                // Angle from lastPoint toward end: from (0,0) to (0,10), Atan2(0, 10) = 0, so
                // unrotated wings at y − height fall back along the line.
                return -Math.Atan2(end.X - lastPoint.X, end.Y - lastPoint.Y);
            case PathGeometry4.SegmentKind.QuadraticBezier:
                var quadraticBezierSegment = (PathGeometry4.QuadraticSegment)segment;
                // A quadratic is turned into a Bezier from lastPoint so the same tangent code
                // serves both.
                PathGeometry4.BezierSegment bezier = quadraticBezierSegment.afzy(lastPoint);
                return bezier.afzh(lastPoint, t);
            case PathGeometry4.SegmentKind.Bezier:
                return ((PathGeometry4.BezierSegment)segment).afzh(lastPoint, t);
            case PathGeometry4.SegmentKind.Arc:
                var arc = (PathGeometry4.ArcSegment)segment;
                var points = arc.afxd(lastPoint);

                // An arc that yields no Bezier pieces gives angle 0; otherwise the last piece
                // holds the end tangent.
                if (!points.MoveNext())
                    return 0;

                PathGeometry4.BezierSegment bz = points.Current;
                while (points.MoveNext())
                    bz = points.Current;

                return bz.afzh(lastPoint, t);
            default:
                // Any other segment kind gives angle 0, so the decoration is left unrotated.
                return 0;
        }
    }

    public override PreciseRect GetBounds(RectangleView context)
    {
        var bounds = new PreciseRect(context.Left(), context.Top(), context.Width(), context.Height());

        if (this.bundle == null)
            return bounds;

        ExpressionContext expressionContext = CreateParameters(context, this.bundle);

        var shape = this.bundle.GetOptions();

        PreciseRect pathBoundsForFillConstant = shape.GetBounds(expressionContext, new Vector2(0f, 0f));

        // A zero-sized or negative shape falls back to the context rectangle; otherwise the shape
        // bounds are shifted by the context's left and top.
        if (pathBoundsForFillConstant.GetWidth() == 0 || pathBoundsForFillConstant.GetHeight() == 0 || pathBoundsForFillConstant.IsNegative())
            return bounds;

        return new PreciseRect(
            pathBoundsForFillConstant.GetLeft() + context.Left(),
            pathBoundsForFillConstant.GetTop() + context.Top(),
            pathBoundsForFillConstant.GetWidth(),
            pathBoundsForFillConstant.GetHeight()
        );
    }

    /// <summary>
    /// p0 is the point before the tip p, p2 the point before p0, and length the decoration height.
    /// </summary>
    private static bool GetEndingPoints(Vector2 p0, Vector2 p, Vector2 p2, double length, out Vector2 resultPoint)
    {
        Vector2 distancePoints = p0 - p;
        float distance = distancePoints.Length();
        resultPoint = p0;
        // When the last segment is already as long as the decoration, no shortening is needed.
        if (distance >= length)
        {
            return false;
        }
        // When p0 and the tip coincide there is no direction to work from, so nothing changes.
        if (distance < 0.0001)
        {
            p0 = p2;
            return false;
        }
        // Moves p0 toward p2 by sqrt(length² − distance²): height 10 and distance 6 move it 8
        // units.
        double lengthAround = Math.Sqrt((length * length) - (distance * distance));
        Vector2 directionVector = new Vector2(p2.X - p0.X, p2.Y - p0.Y);
        directionVector = Vector2.Normalize(directionVector);
        directionVector *= (float)lengthAround;
        p0 += directionVector;
        resultPoint = p0;
        return true;
    }

    private static PathGeometry4 CreateLineEnding(Decoration value, PathGeometry4.PathSegment[] segments, out Vector2? newStart)
    {
        // Needs at least two segments; with exactly two, no shortening is attempted.
        Vector2 lineBefore = segments[1].afyr();
        PathGeometry4.PathSegment figureToRender = segments[0];
        newStart = null;
        if (segments.Length >= 3)
        {
            Vector2 lineAfter = segments[2].afyr();
            if (GetEndingPoints(lineBefore, figureToRender.afyr(), lineAfter, value.mdq(), out Vector2 resultPoint))
            {
                newStart = resultPoint;
            }
        }
        // Measured at t = 1 from the shortened point when one exists, so the decoration lines up
        // with the trimmed line.
        double angle = GetSegmentAngle(figureToRender, newStart ?? lineBefore, 1);
        PathGeometry4 lineEnding = CreateLineEndingPath(value, figureToRender.afyr(), angle);
        lineEnding.afse(true);
        return lineEnding;
    }

    public override PathGeometry4[] __n912e4b0cecbb1d95656d48c3(RectangleView context)
    {

        var paths = this.__n912e4b0cecbb1d95656d48c3(context, bundle);
        if (GetStartDecoration() == null && GetEndDecoration() == null)
            return paths;

        var pathBuilder = paths.ToList();

        if (GetEndDecoration() != null)
        {
            var path = paths.Last();
            // segments[0] ends at the tip, segments[1] ends where the last segment starts, and
            // segments[2] one point further back.
            PathGeometry4.PathSegment[] segments = path.Reverse().Take(3).ToArray();
            Vector2? newStart;
            // create line ending geometry
            var lineEnd = CreateLineEnding(GetEndDecoration(), segments, out newStart);

            if (newStart.HasValue)
            {
                // modify line geometry to be shorter    
                var builder = new PathGeometry4().afsg();

                int segmentsCount = path.Count();

                var segmentsEnumerator = path.afsh();
                // MoveNext runs before the bound test: with four segments s0 and s1 are copied and
                // the loop stops on s2, which is passed with newStart while s3 is left out.
                for (int i = 0; segmentsEnumerator.MoveNext() && i < segmentsCount - 2; i++)
                    builder.afvm(segmentsEnumerator.Current);

                builder.afvn(segmentsEnumerator.Current, newStart.Value);

                pathBuilder[paths.Length - 1] = builder.__nf28eb370c7df9fabe4d34c9d();
            }

            pathBuilder.Add(lineEnd);
        }

        if (GetStartDecoration() != null)
        {
            // Here segments[0] carries the start point and serves as the tip, so the same
            // CreateLineEnding serves both ends.
            PathGeometry4.PathSegment[] segments = paths.First().Take(3).ToArray();
            Vector2? newStart;
            // create line ending geometry
            var lineEnd = CreateLineEnding(GetStartDecoration(), segments, out newStart);

            if (newStart.HasValue)
            {
                // Reads pathBuilder[0], not paths[0], so a single path keeps any end trimming done
                // above.
                PathGeometry4 path = pathBuilder[0];
                // modify line geometry to be shorter    
                var builder = new PathGeometry4().afsg();

                var segmentsEnumerator = path.afsh();
                segmentsEnumerator.MoveNext();
                PathGeometry4.PathSegment first = segmentsEnumerator.Current;

                // The first segment is passed with newStart; the extra MoveNext below skips the
                // second segment, and copying resumes with the third.
                builder.afvn(first, newStart.Value);

                segmentsEnumerator.MoveNext();
                while (segmentsEnumerator.MoveNext())
                {
                    builder.afvm(segmentsEnumerator.Current);
                }
                pathBuilder[0] = builder.__nf28eb370c7df9fabe4d34c9d();
            }
            // Decorations are appended after the base paths, end first and then start.
            pathBuilder.Add(lineEnd);
        }
        return pathBuilder.ToArray();
    }

    public override DoubleSize ApplyTransform(DoubleSize referenceSize)
    {
        // Negative sizes clamp to 0: (−5, 3) becomes (0, 3).
        return new DoubleSize(Math.Max(referenceSize.GetWidth(), 0), Math.Max(referenceSize.GetHeight(), 0));
    }
}
