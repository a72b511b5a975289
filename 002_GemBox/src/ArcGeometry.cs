/*
 * Flattens an elliptical arc into a polyline. The arc is stored in endpoint form (start, end,
 * radii, rotation, large-arc and sweep flags), either as given or derived from a center, a start
 * angle and a sweep. An optional affine transformation is kept beside it and applied only to
 * output points. Flattening converts the endpoint form to center form, splits the sweep into
 * pieces of at most π/4, fits a cubic Bézier to each and lets CubicPathGeometry append the
 * flattened points to a pooled list. Degenerate input collapses to a two-point line, and a closed
 * large arc becomes a full ellipse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents an elliptical arc.
/// http://www.w3.org/TR/SVG/paths.html#Commands
/// </summary>
internal sealed class ArcGeometry : PathGeometry2
{
    /// <summary>
    /// Tolerance used for squared distances between points, for radius sizes and for the remaining
    /// sweep angle.
    /// </summary>
    const float Epsilon = 1e-05f;

    readonly FloatPoint2 _start, _end;
    readonly PageSize2 _radius;
    readonly float _rotation;

    /// <summary>
    /// _isCircle marks an arc whose start and end coincide, whose large-arc flag is set and whose
    /// back() and bacm() radius parts are both positive; it is flattened as a full 2π sweep instead
    /// of a degenerate line.
    /// </summary>
    readonly bool _largeArc, _sweep, _isCircle;

    /// <summary>
    /// Identity unless the instance was made through WithTransform3; the stored points themselves
    /// are never transformed.
    /// </summary>
    readonly Matrix3x2 _transformation = Matrix3x2.Identity;

    /// <summary>
    /// Initializes a new instance of the <see cref="ArcGeometry"/> class.
    /// Creates a new geometry representing an elliptical arc.
    /// http://www.w3.org/TR/SVG/paths.html#Commands
    /// </summary>
    /// <param name="start">Absolute initial coordinates of the current command (point).</param>
    /// <param name="end">Final point of the arc.</param>
    /// <param name="radius">Arc radius (x and y radius).</param>
    /// <param name="rotation">Rotation of the entire arc in Radians.</param>
    /// <param name="largeArc">The large arc flag.</param>
    /// <param name="sweep">The sweep flag.</param>
    public ArcGeometry(
        FloatPoint2 start,
        FloatPoint2 end,
        PageSize2 radius,
        float rotation,
        bool largeArc,
        bool sweep
    )
    {
        _start = start;
        _end = end;
        _radius = radius;
        _rotation = AngleConverter.bjme(rotation);
        _largeArc = largeArc;
        _sweep = sweep;
        // Ends closer than sqrt(1e-5) count as coinciding; the same coinciding ends with largeArc
        // false later flatten to just the two end points.
        _isCircle = largeArc && ((Vector2)end - (Vector2)start).LengthSquared() < Epsilon && radius.back() > 0 && radius.bacm() > 0;
    }

    public ArcGeometry(
        FloatPoint2 center,
        PageSize2 radius,
        float rotation,
        float startAngle,
        float sweepAngle
    )
    {
        _radius = radius;
        rotation = AngleConverter.bjme(rotation);
        // Clamping happens before conversion, so a sweep given as 720 flattens as if it were 360.
        startAngle = AngleConverter.bjme(Clamp(startAngle, -360, 360));
        sweepAngle = AngleConverter.bjme(Clamp(sweepAngle, -360, 360));
        // The center form is turned into endpoint form by evaluating the rotated ellipse at
        // startAngle and at startAngle + sweepAngle.
        _start = (FloatPoint2)PointOnEllipse((Vector2)center, (Vector2)radius, rotation, startAngle);
        _end = (FloatPoint2)PointOnEllipse((Vector2)center, (Vector2)radius, rotation, startAngle + sweepAngle);
        _rotation = rotation;
        // The flags are chosen so the later endpoint-to-center conversion reproduces this sweep: a
        // magnitude above π picks the large arc, and a positive sweep picks the positive
        // direction.
        _largeArc = Math.Abs(sweepAngle) > MathF.PI;
        _sweep = sweepAngle > 0;
        _isCircle = _largeArc && ((Vector2)_end - (Vector2)_start).LengthSquared() < Epsilon && radius.back() > 0 && radius.bacm() > 0;
    }

    /// <summary>
    /// Used by WithTransform3: keeps every arc parameter and replaces only the transformation.
    /// </summary>
    private ArcGeometry(ArcGeometry arc, Matrix3x2 transformation)
    {
        _start = arc._start;
        _end = arc._end;
        _radius = arc._radius;
        _rotation = arc._rotation;
        _largeArc = arc._largeArc;
        _sweep = arc._sweep;
        _isCircle = arc._isCircle;
        _transformation = transformation;
    }

    /// <summary>
    /// The start point, and the end point below, are mapped with FloatPoint2.aqun and
    /// _transformation, the same mapping FillStops applies to every flattened point.
    /// </summary>
    public FloatPoint2 GetForeground() => FloatPoint2.aqun(_start, _transformation);
    public FloatPoint2 __n764cfc9eafd63e30e8140110() => FloatPoint2.aqun(_end, _transformation);

    /// <summary>
    /// Flattens at a fixed flatness of 1.
    /// </summary>
    internal FloatPoint2[] GetPoints() => Enumerable.ToArray(GetStops(1f));

    public IEnumerable<FloatPoint2> GetStops(float flatness)
    {
        // Pooled scratch list; it is copied into a plain array and released before returning, so
        // callers never hold pooled storage.
        var ret = default(PooledList2<FloatPoint2>);

        FillStops(ref ret, flatness);

        var points = new FloatPoint2[ret.Count()];
        ret.CopyTo2(new Span<FloatPoint2>(points));
        ret.Release();

        return points;
    }

    /// <summary>
    /// Appends to the caller's list rather than replacing its contents, so several geometries can
    /// fill one list.
    /// </summary>
    public void FillStops(ref PooledList2<FloatPoint2> list, float flatness)
    {
        if (_transformation.IsIdentity)
        {
            GetFlattenedPointsAdditive(
                _start,
                _end,
                _radius,
                _rotation,
                _largeArc,
                _sweep,
                _isCircle,
                flatness,
                ref list
            );
        }
        else
        {
            // With a transformation, the arc is flattened untransformed and each point is mapped
            // afterwards, so the flatness tolerance applies in the arc's own coordinates.
            var tmpList = default(PooledList2<FloatPoint2>);
            GetFlattenedPointsAdditive(
                _start,
                _end,
                _radius,
                _rotation,
                _largeArc,
                _sweep,
                _isCircle,
                flatness,
                ref tmpList
            );
            var enumerator = tmpList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                list.Add(FloatPoint2.aqun(enumerator.Current(), _transformation));
            }

            // Only the temporary list is released here; the caller's list remains the caller's to
            // release.
            tmpList.Release();
        }
    }

    public PathGeometry2 WithTransform3(Matrix3x2 matrix)
    {
        if (matrix.IsIdentity)
            return this;
        // Matrix3x2 uses row vectors, so Multiply(_transformation, matrix) applies the existing
        // transformation first and the new matrix after it.
        return new ArcGeometry(this, Matrix3x2.Multiply(_transformation, matrix));
    }

    public void __nea8dcac322bcebc51ac1b747(PathGeometry4.PathBuilder2 consumer)
    {
        // Sends each point flattened at flatness 1 to the builder, in order.
        foreach (var point in GetStops(1f))
            consumer.__n78b85eecddfe24352bcd92d1((Vector2)point, true, false);
    }

    PathGeometry2 PathGeometry2.WithTransform(Matrix3x2 matrix) => WithTransform3(matrix);

    static void GetFlattenedPointsAdditive(
        FloatPoint2 startPoint,
        FloatPoint2 endPoint,
        PageSize2 radius,
        float rotation,
        bool largeArc,
        bool sweep,
        bool isCircle,
        float flatness,
        ref PooledList2<FloatPoint2> list)
    {
        // Negative radii are used as their magnitudes.
        Vector2 absRadius = Vector2.Abs((Vector2)radius);

        if (isCircle)
        {
            // The center sits one x radius back from the start point along the rotated x axis, so
            // the start lies at angle 0 and a 2π sweep closes back onto it.
            var center = (Vector2)startPoint - PointOnEllipse(Vector2.Zero, absRadius, rotation, 0f);
            GetFlattenedPointsAdditive((Vector2)startPoint, center, absRadius, rotation, 0f, MathF.PI * 2, flatness, ref list);
        }
        else
        {
            if (ShouldDrawStraightLine((Vector2)startPoint, (Vector2)endPoint, (Vector2)radius))
            {
                list.Add(startPoint);
                list.Add(endPoint);
                return;
            }

            var angle = rotation;

            Vector2 center, angleVector;
            // absRadius goes by ref because the conversion enlarges it when the radii are too
            // small to span start and end; flattening then uses the enlarged radii.
            ConvertToCenterParameterization((Vector2)startPoint, (Vector2)endPoint, ref absRadius, angle, largeArc, sweep, out center, out angleVector);

            // angleVector carries the start angle in X and the signed sweep in Y.
            GetFlattenedPointsAdditive((Vector2)startPoint, center, absRadius, angle, angleVector.X, angleVector.Y, flatness, ref list);
        }
    }

    /// <summary>
    /// True when the squared distance between the ends is below 1e-5 or either radius magnitude is
    /// below 1e-5; for example, radius (0, 5) yields a straight segment.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static bool ShouldDrawStraightLine(Vector2 startPoint, Vector2 endPoint, Vector2 radius)
    {
        radius = Vector2.Abs(radius);

        if ((endPoint - startPoint).LengthSquared() < Epsilon)
            return true;

        if (radius.X < Epsilon || radius.Y < Epsilon)
            return true;

        return false;
    }

    /// <summary>
    /// Tangent of PointOnEllipse with respect to the angle, i.e. the derivative of (rx·cos a,
    /// ry·sin a) rotated by rotation; scaled by k it gives the Bézier control offsets.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static Vector2 Derivative(Vector2 radius, float rotation, float angle) =>
        new Vector2(
            -radius.X * MathF.Cos(rotation) * MathF.Sin(angle) - radius.Y * MathF.Sin(rotation) * MathF.Cos(angle),
            -radius.X * MathF.Sin(rotation) * MathF.Sin(angle) + radius.Y * MathF.Cos(rotation) * MathF.Cos(angle)
        );

    /// <summary>
    /// Scales the unit-circle point at angle by the radii, rotates it by rotation and shifts it by
    /// center; for example, center (0,0), radius (2,1), rotation 0 and angle π/2 give (0,1).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static Vector2 PointOnEllipse(Vector2 center, Vector2 radius, float rotation, float angle)
    {
        var cosAngle = MathF.Cos(angle);
        var sinAngle = MathF.Sin(angle);

        float cosra, sinra, xr, yr;
        cosra = MathF.Cos(rotation); sinra = MathF.Sin(rotation);
        xr = radius.X * cosAngle; yr = radius.Y * sinAngle;

        return new Vector2(
            center.X + (xr * cosra - yr * sinra),
            center.Y + (xr * sinra + yr * cosra)
        );
    }

    /// <summary>
    /// Splits the sweep into Bézier segments of at most π/4 each, so a full 2π sweep gives eight,
    /// and lets CubicPathGeometry flatten each one into the list.
    /// </summary>
    static void GetFlattenedPointsAdditive(Vector2 startPoint, Vector2 center, Vector2 radius, float rotation, float startAngle, float sweepAngle, float flatness, ref PooledList2<FloatPoint2> list)
    {
        var endAngle = startAngle + sweepAngle;

        // clockwise is just the sign of the sweep: true for zero or positive, so a negative sweep
        // steps by negative angles.
        var clockwise = endAngle >= startAngle;
        var absRemainingAngle = Math.Abs(endAngle - startAngle);
        var segmentAngle = 0.0F;

        var startPoint2 = PointOnEllipse(center, radius, rotation, startAngle);

        // The loop ends once the remaining magnitude is within Epsilon, dropping any leftover that
        // small.
        while (absRemainingAngle > Epsilon)
        {
            segmentAngle = (float)Math.Min(absRemainingAngle, Math.PI / 4);
            var signedSegmentAngle = segmentAngle * (clockwise ? 1 : -1);

            var secondPoint = startPoint2;
            var thirdPoint = PointOnEllipse(center, radius, rotation, (startAngle + signedSegmentAngle));

            // k = sin(α)·(√(4+3·tan²(α/2)) − 1)/3 is the tangent length factor for a segment of
            // angle α; for α = π/4 it is about 0.265, and Derivative scales it by the radii.
            var m = (float)Math.Tan(signedSegmentAngle / 2f);
            var k = (float)(Math.Sin(signedSegmentAngle) * (Math.Sqrt(4f + 3f * m * m) - 1) / 3);

            var firstControlPoint = secondPoint + k * Derivative(radius, rotation, startAngle);
            var secondControlPoint = thirdPoint - k * Derivative(radius, rotation, startAngle + signedSegmentAngle);

            // The first curve begins at the caller's start point rather than the computed one, so
            // the output starts exactly on the given point even if the center form is slightly
            // off; later curves start at the previous end.
            var curve = new CubicPathGeometry(
                (FloatPoint2)startPoint, (FloatPoint2)firstControlPoint, (FloatPoint2)secondControlPoint, (FloatPoint2)thirdPoint);

            curve.FillStops(ref list, flatness);

            startPoint = thirdPoint;
            startAngle += signedSegmentAngle;
            absRemainingAngle -= segmentAngle;
            startPoint2 = thirdPoint;
        }
    }

    /// <summary>
    /// Converts an SVG-style endpoint arc to center form; the radii are written back through ref
    /// after any enlargement, and angleVector receives the start angle and the sweep in radians.
    /// </summary>
    static void ConvertToCenterParameterization(
        Vector2 startPoint,
        Vector2 endPoint,
        ref Vector2 radius,
        float rotation,
        bool fa,
        bool fs,
        out Vector2 center,
        out Vector2 angleVector
)
    {
        var absRadiusX = (double)Math.Abs(radius.X);
        var absRadiusY = (double)Math.Abs(radius.Y);

        double centerX;
        double centerY;
        double theta1;
        double deltaTheta;

        var xOffset = (startPoint.X - endPoint.X) / 2d;
        var yOffset = (startPoint.Y - endPoint.Y) / 2d;

        // Half the chord, rotated by −rotation into the ellipse's own axes.
        var x1 = Math.Cos(rotation) * xOffset + Math.Sin(rotation) * yOffset;
        var y1 = -Math.Sin(rotation) * xOffset + Math.Cos(rotation) * yOffset;

        var x1Squared = x1 * x1;
        var y1Squared = y1 * y1;

        var radiusXSquared = absRadiusX * absRadiusX;
        var radiusYSquared = absRadiusY * absRadiusY;

        // A value above 1 means the radii cannot reach both ends; scaling both radii by its square
        // root makes the ellipse just fit, which puts the center on the chord midpoint.
        var checkRadius = x1Squared / radiusXSquared + y1Squared / radiusYSquared;
        if (checkRadius > 1)
        {
            absRadiusX = Math.Sqrt(checkRadius) * absRadiusX;
            absRadiusY = Math.Sqrt(checkRadius) * absRadiusY;

            radiusXSquared = absRadiusX * absRadiusX;
            radiusYSquared = absRadiusY * absRadiusY;
        }

        var deltaPoint = radiusXSquared * y1Squared + radiusYSquared * x1Squared;
        var topPoint = (radiusXSquared * radiusYSquared - deltaPoint) / deltaPoint;

        // Clamped at zero because after scaling the numerator can round to a tiny negative value.
        var multiplierTemp = Math.Sqrt(Math.Max(0, topPoint));

        // Equal flags put the center on the other side of the chord.
        if (fa == fs)
            multiplierTemp = -multiplierTemp;

        // computedSinQ and computedCosQ are the center in the ellipse's axes; below they are
        // rotated back and offset by the chord midpoint.
        var computedSinQ = multiplierTemp * absRadiusX * y1 / absRadiusY;
        var computedCosQ = -multiplierTemp * absRadiusY * x1 / absRadiusX;

        var c1Multiplier = Math.Cos(rotation) * computedSinQ;
        var c2Multiplier = Math.Sin(rotation) * computedCosQ;

        centerX = c1Multiplier - c2Multiplier + (startPoint.X + endPoint.X) / 2.0F;

        var c3Multiplier = Math.Sin(rotation) * computedSinQ;
        var c4Multiplier = Math.Cos(rotation) * computedCosQ;
        centerY = c3Multiplier + c4Multiplier + (startPoint.Y + endPoint.Y) / 2.0F;

        // Worked case: start (0,0), end (2,0), radii (1,1), rotation 0 give x1 = −1, y1 = 0, a
        // coefficient of 0, center (1,0), theta1 = π and deltaTheta = π, which becomes −π when the
        // sweep flag is false.
        theta1 = SignedVectorAngle(1, 0, (x1 - computedSinQ) / absRadiusX, (y1 - computedCosQ) / absRadiusY);
        deltaTheta = SignedVectorAngle((x1 - computedSinQ) / absRadiusX, (y1 - computedCosQ) / absRadiusY, (-x1 - computedSinQ) / absRadiusX, (-y1 - computedCosQ) / absRadiusY);

        // The sweep is reduced modulo 2π, and its sign is then forced to match the sweep flag by
        // adding or subtracting a full turn.
        deltaTheta %= 2 * Math.PI;

        if (!fs && deltaTheta > 0)
            deltaTheta -= 2 * Math.PI;

        if (fs && deltaTheta < 0)
            deltaTheta += 2 * Math.PI;

        radius = new Vector2((float)absRadiusX, (float)absRadiusY);
        center = new Vector2((float)centerX, (float)centerY);
        angleVector = new Vector2((float)theta1, (float)deltaTheta);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static float Clamp(float value, float min, float max)
    {
         if (value < min) return min; else if (value > max) return max; else return value;
    }

    /// <summary>
    /// Angle from u to v in [−π, π]: the acos of the normalized dot product, clamped to [−1, 1]
    /// against rounding, negated when the 2D cross product is negative.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static float SignedVectorAngle(double u0, double u1, double v0, double v1)
    {
        var ta = new Vector2((float)u0, (float)u1);
        var tb = new Vector2((float)v0, (float)v1);

        var dot = Vector2.Dot(ta, tb);
        var quoffset = ta.Length() * tb.Length();
        var angle = (float)(Math.Acos(Clamp(dot / quoffset, -1f, 1f)));

        if (ta.X * tb.Y - ta.Y * tb.X < 0)
            angle = -angle;

        return angle;
    }
}
