/*
 * Scores each pixel by where it falls relative to a rotated ellipse. The ellipse's first axis runs
 * from the center toward the edge point, with length equal to their distance; the other axis is
 * that length times radiusScale. The constructor derives the angle, the radii and the sine and
 * cosine once, and EvaluateAt reuses them for every pixel.
 */
using System;
using System.Numerics;

internal sealed class EllipticalSelectionTool : ShapeTool
{
    private sealed class EllipseDistanceMetric<T0> : ShapeTool.MetricShapeBase<T0>
        where T0 : unmanaged, IBlittableValue<T0>
    {
        private readonly PointVector center;
        private readonly PointVector edgePoint;
        private readonly float radiusScale;
        private readonly float angle;
        private readonly float radius;
        private readonly float scaledRadius;
        private readonly float cosAngle;
        private readonly float sinAngle;
        private readonly float scaledRadiusSquared;
        private readonly float radiusSquared;

        public EllipseDistanceMetric(PaintContext context, SurfaceInfo surface, PixelBuffer<T0> buffer, PointVector center, PointVector edgePoint, float radiusScale, SampleFilter[] filters, ShapeOptions options)
            : base(context, surface, buffer, filters, options)
        {
            this.center = center;
            this.edgePoint = edgePoint;
            this.radiusScale = radiusScale;
            // The reference point lies one unit along +x from the center, so its Atan2 term is
            // zero and the angle is minus the edge point's direction from the +x axis.
            angle = ComputeAngle(this.center, new PointVector(this.center.andn() + 1f, this.center.andp()), this.edgePoint);
            // Example: center (0,0) and edge (3,4) give radius 5; with radiusScale 0.5,
            // scaledRadius is 2.5.
            radius = ComputeDistance(this.center, this.edgePoint);
            scaledRadius = radius * this.radiusScale;
            radiusSquared = radius * radius;
            scaledRadiusSquared = scaledRadius * scaledRadius;
            // The sine and cosine are cached here so EvaluateAt does no trigonometry per pixel.
            sinAngle = (float)Math.Sin(angle);
            cosAngle = (float)Math.Cos(angle);
        }

        protected override float? EvaluateAt(float x, float y)
        {
            float offsetX = x - center.andn();
            float offsetY = y - center.andp();
            // Rotating by angle puts the edge-point direction on +x, so the edge point itself maps
            // to (radius, 0).
            float rotatedX = offsetX * cosAngle - offsetY * sinAngle;
            float rotatedY = offsetX * sinAngle + offsetY * cosAngle;
            float rotatedXSquared = rotatedX * rotatedX;
            float rotatedYSquared = rotatedY * rotatedY;
            // The result is 1 on the boundary and below 1 inside it. If radius or scaledRadius is
            // zero, the float divisions give infinity or NaN.
            return rotatedXSquared / radiusSquared + rotatedYSquared / scaledRadiusSquared;
        }

        private float ComputeAngle(PointVector origin, PointVector from, PointVector to)
        {
            PointVector first = from - origin;
            PointVector second = to - origin;
            // The difference is returned as is and is not wrapped into a fixed range.
            return MathF.Atan2(first.andp(), first.andn()) - MathF.Atan2(second.andp(), second.andn());
        }

        private float ComputeDistance(PointVector first, PointVector second)
        {
            return Vector2.Distance((Vector2)first, (Vector2)second);
        }
    }
}
