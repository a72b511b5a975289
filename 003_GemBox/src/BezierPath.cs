/*
 * Models a chain of cubic Bézier segments in one of two forms: a single control-point array
 * holding a start point followed by three points per segment, or an explicit first cubic plus
 * optional further triples that continue from its end. Both forms are flattened to a polyline by
 * recursive midpoint subdivision, which stops when a piece's chord is short or the piece is nearly
 * straight. Transform maps every control point and rebuilds the same form. ApplyStyle replays the
 * cubics into a geometry sink.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class BezierPath : ISegmentSource
{
    /// <summary>
    /// True only for the array constructor. In that case pointArray holds the whole curve including
    /// its start point, and control1, control2 and segmentEnd keep their default values.
    /// </summary>
    private readonly bool usesPointArray;

    private readonly Point2F control1;
    private readonly Point2F control2;
    private readonly Point2F segmentEnd;
    /// <summary>
    /// In the array form this holds the whole curve; in the four-point form it holds the extra
    /// triples after segmentEnd, or null when there are none.
    /// </summary>
    private readonly Point2F[] pointArray;

    private readonly Point2F firstPoint;
    private readonly Point2F lastPoint;

    public BezierPath(Point2F[] controlPoints)
    {
        usesPointArray = true;

        pointArray = controlPoints ?? throw new ArgumentNullException(StringTable.GetLabel(-535608269));

        Guard.rqe(controlPoints.Length, 4, StringTable.GetLabel(-535608274));

        // The length must be one start point plus whole triples: 4 and 7 give one and two
        // segments, while 5 throws.
        if ((controlPoints.Length - 1) % 3 != 0)
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535608229), StringTable.GetLabel(-535608234));

        firstPoint = controlPoints[0];
        lastPoint = controlPoints[controlPoints.Length - 1];
    }

    public BezierPath(Point2F startPoint, Point2F point1, Point2F point2, Point2F endPoint) : this(startPoint, point1, point2, endPoint, null)
    {
    }

    public BezierPath(Point2F startPoint, Point2F point1, Point2F point2, Point2F endPoint, params Point2F[] points)
    {
        firstPoint = startPoint;
        control1 = point1;
        control2 = point2;
        segmentEnd = endPoint;
        pointArray = points;

        // The end point is the last extra point when triples follow, and endPoint otherwise.
        lastPoint = points == null ? endPoint : points[points.Length - 1];
    }

    [SpecialName]
    public Point2F GetStartPoint()
    {
        return firstPoint;
    }

    [SpecialName]
    public Point2F GetEndPoint()
    {
        return lastPoint;
    }

    public System.Collections.Generic.IEnumerable<Point2F> GetSegments(float tolerance)
    {
        jzh<Point2F> tempPath = new jzh<Point2F>();
        CopySegments(ref tempPath, tolerance);
        Point2F[] array = new Point2F[tempPath.ceiv()];
        tempPath.cejc(array);
        tempPath.ceiu();

        return array;
    }

    public void CopySegments(ref jzh<Point2F> path, float tolerance)
    {
        // Any path that has an array, whether the whole curve or extra triples, goes through
        // FlattenPoints; only a lone cubic takes FlattenCubic.
        if (usesPointArray || pointArray != null)
        {
            jzh<Point2F> points = new jzh<Point2F>();

            // Prepends the explicit cubic so the combined list has the same start-plus-triples
            // layout as the array form.
            if (!usesPointArray)
            {
                points.ceiy(this.GetStartPoint());
                points.ceiy(control1);
                points.ceiy(control2);
                points.ceiy(segmentEnd);
            }

            if (pointArray != null)
                points.cejh(pointArray);

            FlattenPoints(ref points, ref path, tolerance);
            points.ceiu();
        }
        else
        {
            FlattenCubic(this.GetStartPoint(), control1, control2, segmentEnd, tolerance, ref path);
        }
    }

    internal static void FlattenCubic(Point2F p1, Point2F p2, Point2F p3, Point2F p4, float tolerance, ref jzh<Point2F> points)
    {
        points.ceiy(p1);

        jzh<Point2F> bezierPoints = new jzh<Point2F>();
        bezierPoints.ceiy(p1);
        bezierPoints.ceiy(p2);
        bezierPoints.ceiy(p3);
        bezierPoints.ceiy(p4);
        int counter = 0;
        FlattenSegment(0, ref bezierPoints, ref points, ref counter, tolerance);
        bezierPoints.ceiu();
    }

    public BezierPath Transform(Matrix3x2 transform)
    {
        if (transform.IsIdentity)
            return this;

        // Stays null when there is no array, so the rebuilt four-point path also has no extra
        // triples.
        Point2F[]? controlPoints = null;

        if (pointArray != null)
        {
            controlPoints = new Point2F[pointArray.Length];

            for (int i = 0; i < pointArray.Length; i++)
                controlPoints[i] = Point2F.bbny(pointArray[i], transform);
        }

        if (usesPointArray)
        {
            return new BezierPath(controlPoints);
        }
        else
        {
            var startPoint1 = Point2F.bbny(this.GetStartPoint(), transform);
            var point1 = Point2F.bbny(control1, transform);
            var point2 = Point2F.bbny(control2, transform);
            var endPoint1 = Point2F.bbny(segmentEnd, transform);

            return new BezierPath(startPoint1, point1, point2, endPoint1, controlPoints);
        }
    }

    public void ApplyStyle(PathGeometry.PathGeometrySink vertexesBuilder)
    {
        if (!usesPointArray)
            vertexesBuilder.__n6ceaf8b510c9ee307b0fa68c((Vector2)control1, (Vector2)control2, (Vector2)segmentEnd, true, false);

        // Each cubic is sent as its two control points and its end point. The array form starts at
        // index 1 to skip the start point, so 7 points send indices 1..3 and then 4..6.
        if (pointArray != null)
            for (int i = usesPointArray ? 1 : 0; i < pointArray.Length; i += 3)
                vertexesBuilder.__n6ceaf8b510c9ee307b0fa68c((Vector2)pointArray[i], (Vector2)pointArray[i + 1], (Vector2)pointArray[i + 2], true, false);
    }

    ISegmentSource ISegmentSource.TransformSegments(Matrix3x2 transform)
    {
        return Transform(transform);
    }

    private static void FlattenPoints(ref jzh<Point2F> controlPoints, ref jzh<Point2F> output, float tolerance)
    {
        // Consecutive segments share a point: 7 points give (7 - 1) / 3 = 2 segments, using points
        // 0..3 and 3..6.
        int segmentCount = (controlPoints.ceiv() - 1) / 3;

        for (int index = 0; index < segmentCount; ++index)
        {
            // The counter starts at 0 for every segment, so FlattenSegment skips the start point
            // of each segment after the first, because the previous segment already wrote it as
            // its end.
            int counter = 0;
            FlattenSegment(index, ref controlPoints, ref output, ref counter, tolerance);
        }
    }

    private static void FlattenSegment(int segmentIndex, ref jzh<Point2F> controlPoints, ref jzh<Point2F> output, ref int counter, float tolerance)
    {
        // The clamp keeps the length threshold positive and the logarithm below finite.
        if (tolerance < 1e-06f)
            tolerance = 1e-06f;

        // This is passed as minLengthSquared, so it is compared with squared chord lengths:
        // tolerance 0.25 gives 0.4375, which is a chord of about 0.66.
        float flattening = 1.75f * tolerance;
        // The unit vectors from the midpoint to both ends have a dot product of -1 when collinear,
        // and a piece counts as straight once the dot is at most this limit. Tolerance 1 gives
        // 5e-4 - 1 = -0.9995 and tolerance 0.25 gives about -0.99998; larger tolerances are capped
        // near -0.9995.
        double cosineLimit = Math.Min(-0.9994999766349792, 5.0 * Math.Pow(10.0, Math.Log((double)tolerance) - 4.0) - 1.0);

        int index = segmentIndex * 3;
        var v0 = (Vector2)controlPoints[index];
        var v1 = (Vector2)controlPoints[index + 1];
        var v2 = (Vector2)controlPoints[index + 2];
        var v3 = (Vector2)controlPoints[index + 3];
        var vertex0 = PointAt(0.0f, v0, v1, v2, v3);

        bool skipStart = false;

        if (segmentIndex != 0)
        {
            skipStart = counter == 0;
            counter++;
        }

        if (!skipStart)
            output.ceiy((Point2F)vertex0);

        Subdivide(0.0f, 1f, v0, v1, v2, v3, 0, ref output, flattening, cosineLimit);

        var vertex3 = PointAt(1f, v0, v1, v2, v3);
        output.ceiy((Point2F)vertex3);
    }

    private static void Subdivide(float from, float to, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, int depth, ref jzh<Point2F> output, float minLengthSquared, double cosineLimit)
    {
        if (depth > 999)
            return;

        var vertex1 = PointAt(from, p0, p1, p2, p3);
        var vertex2 = PointAt(to, p0, p1, p2, p3);

        // A chord whose squared length is below the threshold adds no points, which ends the
        // recursion for short pieces.
        if ((vertex1 - vertex2).LengthSquared() < minLengthSquared)
            return;

        var midParam = (from + to) / 2f;
        var midVertex = PointAt(midParam, p0, p1, p2, p3);
        var vector1 = Vector2.Normalize(vertex1 - midVertex);
        var vector2 = Vector2.Normalize(vertex2 - midVertex);

        // Splits while the piece bends. A piece whose midpoint lies within 0.0001 of t = 0.5, such
        // as the whole curve, is split even when it is straight.
        if (Vector2.Dot(vector1, vector2) > cosineLimit || Math.Abs(midParam - 0.5f) < 1.0f / 10000)
        {
            Subdivide(from, midParam, p0, p1, p2, p3, depth + 1, ref output, minLengthSquared, cosineLimit);
            // Writing the left half, then the midpoint, then the right half keeps the output
            // ordered by increasing t.
            output.ceiy((Point2F)midVertex);
            Subdivide(midParam, to, p0, p1, p2, p3, depth + 1, ref output, minLengthSquared, cosineLimit);
        }
    }

    private static Vector2 PointAt(float t, Vector2 v0, Vector2 v1, Vector2 v2, Vector2 v3)
    {
        float u = 1.0f - t;
        float tt = t * t;
        float uu = u * u;
        float uuu = uu * u;
        float ttt = tt * t;

        // Bernstein form: t = 0 gives v0, t = 1 gives v3, and t = 0.5 gives (v0 + 3v1 + 3v2 + v3)
        // / 8.
        return uuu * v0 + 3f * uu * t * v1 + 3f * u * tt * v2 + ttt * v3;
    }
}
