/*
 * Scores points against an ellipse given by a centre, a point at the end of its main axis and a
 * minor-to-main axis ratio. The constructor precomputes the axis angle's sine and cosine and both
 * squared semi-axes, which each per-point cost reuses; the cost is below 1 inside, 1 on the edge
 * and above 1 outside.
 */
using System;
using System.Numerics;

internal sealed partial class EllipseRegistration : SolverBase
{
    private sealed partial class EllipseCostEvaluator<TPixel> : SolverBase.CostEvaluator<TPixel> where TPixel : unmanaged, IPixelFormat<TPixel>
    {
        public EllipseCostEvaluator(IRenderContext renderContext, IContext context, ValueSet<TPixel> values, Point2D center, Point2D axisPoint, float ratio, Constraint[] constraints, ProgressSink progress)
            : base(renderContext, context, values, constraints, progress)
        {
            this.tss = center;
            this.tst = axisPoint;
            this.tsu = ratio;
            // The reference point lies one unit along +x from the centre, so the angle is the image
            // x axis measured from the main axis.
            this.tsv = ComputeAngle(this.tss, new Point2D(this.tss.apfq() + 1f, this.tss.apfs()), this.tst);
            this.tsw = ComputeDistance(this.tss, this.tst);
            // The main semi-axis is the centre-to-axis-point distance and the minor one is that
            // times the ratio, so a distance of 10 and ratio 0.5 give 5.
            this.tsx = this.tsw * this.tsu;
            this.ttb = this.tsw * this.tsw;
            this.tta = this.tsx * this.tsx;
            this.tsz = (float)Math.Sin(this.tsv);
            this.tsy = (float)Math.Cos(this.tsv);
        }
        protected override float? EvaluateEllipticalCost(float x, float y)
        {
            float dx = x - this.tss.apfq();
            float dy = y - this.tss.apfs();
            // Rotating by the negated axis angle lays the main axis along x: an axis point 10
            // above the centre gives angle -π/2, maps to (10, 0) and costs 100/100 = 1.
            float rotatedX = dx * this.tsy - dy * this.tsz;
            float rotatedY = dx * this.tsz + dy * this.tsy;
            float xSquared = rotatedX * rotatedX;
            float ySquared = rotatedY * rotatedY;
            return new float?(xSquared / this.ttb + ySquared / this.tta);
        }
        private float ComputeAngle(Point2D origin, Point2D reference, Point2D target)
        {
            Point2D toReference = reference - origin;
            Point2D toTarget = target - origin;
            return MathF.Atan2(toReference.apfs(), toReference.apfq()) - MathF.Atan2(toTarget.apfs(), toTarget.apfq());
        }
        private float ComputeDistance(Point2D first, Point2D second)
        {
            return Vector2.Distance((Vector2)first, (Vector2)second);
        }
    }
}
