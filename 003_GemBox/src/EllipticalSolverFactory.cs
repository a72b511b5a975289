/*
 * Scores points against an ellipse centred on one point, whose semi-major axis runs from the
 * centre to a second point and whose semi-minor axis is that length times ratio. The constructor
 * works out the squared axes and the rotation's sine and cosine once, so each
 * EvaluateEllipseDistance call only shifts, rotates and normalises the query point.
 */
#nullable disable
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class EllipticalSolverFactory : hab
{
    private sealed class EllipticalCostEvaluator<T0> : hab.hac<T0> where T0 : unmanaged, jkh<T0>
    {
        private kjw center;
        private kjw point;
        private float ratio;
        private float angle;
        private float semiMajorAxis;
        private float semiMinorAxis;
        private float cos;
        private float sin;
        private float semiMinorAxisSquared;
        private float semiMajorAxisSquared;

        public EllipticalCostEvaluator(jci thisArg, bs enumerable, bzc<T0> method, kjw center, kjw point, float ratio, mt[] arrayPoints, djf info)
            : base(thisArg, enumerable, method, arrayPoints, info)
        {
            this.center = center;
            this.point = point;
            this.ratio = ratio;
            // The reference point one unit along +x makes the angle measured from the
            // centre-to-point direction to the x axis.
            angle = getAngle(this.center, new kjw(this.center.cggk() + 1f, this.center.cggm()), this.point);
            semiMajorAxis = getDistance(this.center, this.point);
            semiMinorAxis = semiMajorAxis * this.ratio;
            semiMajorAxisSquared = semiMajorAxis * semiMajorAxis;
            semiMinorAxisSquared = semiMinorAxis * semiMinorAxis;
            sin = (float)Math.Sin(angle);
            cos = (float)Math.Cos(angle);
        }

        /// <summary>
        /// Returns the normalised ellipse value: below 1 inside, 1 on the boundary and above 1
        /// outside. With centre (0,0), point (2,0) and ratio 0.5, the axes are 2 and 1, so (1,0)
        /// gives 0.25 and (0,1) gives 1.
        /// </summary>
        protected override float? EvaluateEllipseDistance(float x, float y)
        {
            var A = x - center.cggk();
            var O = y - center.cggm();
            // Rotating by the stored angle lays the major axis along the first coordinate, so the
            // axis-aligned ellipse formula applies.
            var ull = A * cos - O * sin;
            var z = A * sin + O * cos;
            var num = ull * ull;
            var num2 = z * z;
            return num / semiMajorAxisSquared + num2 / semiMinorAxisSquared;
        }

        private float getAngle(kjw a, kjw b, kjw c)
        {
            var ts = b - a;
            var item = c - a;
            return MathF.Atan2(ts.cggm(), ts.cggk()) - MathF.Atan2(item.cggm(), item.cggk());
        }

        private float getDistance(kjw a, kjw b)
        {
            return Vector2.Distance((Vector2)a, (Vector2)b);
        }
    }
}
