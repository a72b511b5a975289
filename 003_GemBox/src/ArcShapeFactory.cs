/*
 * Evaluates an elliptical distance measure for each sample point. The result is 1 on an ellipse
 * centred at p whose semi-axis toward q is |q − p| long and whose other semi-axis is that length
 * times r. Points inside give less than 1 and points outside give more. The constructor
 * precomputes the rotation and both squared axes, so each sample needs only a translation, a
 * rotation and two divisions.
 */
using System;
using System.Buffers;
using System.Drawing.Drawing2D;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class ArcShapeFactory : kfs
{
	private sealed partial class ArcDistanceSampler<T> : kfs.kft<T> where T : unmanaged, lsw<T>, IEquatable<T>
	{
		public ArcDistanceSampler(dfr m, yh n, ext<T> o, euf p, euf q, float r, hbn[] s, gft t) : base(m, n, o, s, t)
		{
			bcnc = p;
			bcnd = q;
			bcne = r;
			// Angle of the x axis relative to the focus direction, found from a point one unit to
			// the right of the center.
			bcnf = ComputeAngle(bcnc, new(bcnc.ayve() + 1f, bcnc.ayvg()), bcnd);
			bcng = ComputeDistance(bcnc, bcnd);
			bcnh = bcng * bcne;
			bcnl = bcng * bcng;
			bcnk = bcnh * bcnh;
			bcnj = (float)Math.Sin(bcnf);
			bcni = (float)Math.Cos(bcnf);
		}

		protected override float? SampleDistance(float m, float n)
		{
			float value = m - bcnc.ayve();
			float value2 = n - bcnc.ayvg();
			// Rotating by the stored angle turns the centre-to-q direction onto the x axis. A
			// point at q becomes (|q − p|, 0) and gives 1.
			float value3 = value * bcni - value2 * bcnj;
			float value4 = value * bcnj + value2 * bcni;
			float value5 = value3 * value3;
			float value6 = value4 * value4;
			return (value5 / bcnl + value6 / bcnk);
		}

		private float ComputeAngle(euf m, euf n, euf o)
		{
			var vector = n - m;
			var vector2 = o - m;
			float value = MathF.Atan2(vector.ayvg(), vector.ayve());
			float value2 = MathF.Atan2(vector2.ayvg(), vector2.ayve());
			return value - value2;
		}

		private float ComputeDistance(euf m, euf n)
		{
			return Vector2.Distance((Vector2)m, (Vector2)n);
		}
	}
}
