/*
 * An immutable radial path node: a center, a radius point, a radius and a direction flag, with a
 * fill-rule value and matrix (eye(), eyd) held by the base. Matrix operations return new
 * instances, and ReplaceMatrix reuses this one when the matrix is unchanged. Subdivide maps a
 * sample frame into the segment's unit space, solves how far the radius must grow to reach the
 * frame's bounds, and returns an enlarged segment when that exceeds one. Hashing and equality
 * cover all four fields plus eye() and eyd.
 */
using System;
using System.Numerics;

internal sealed partial class RadialSegment : PathNode
{
	public RadialSegment(Vector2 focalPoint, Vector2 radialRadiusInfo, double focalRadius, bool swapFocalRadii, FillRule tileMode, in Matrix3x2 matrix)
		: base(tileMode, in matrix)
	{
		this.pjh = focalPoint;
		this.pji = radialRadiusInfo;
		this.pjj = focalRadius;
		this.pjk = swapFocalRadii;
	}

	public Vector2 GetCenter()
	{
		return this.pjh;
	}

	public Vector2 GetRadiusPoint()
	{
		return this.pji;
	}

	public double GetRadius()
	{
		return this.pjj;
	}

	public bool IsClockwise()
	{
		return this.pjk;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override SegmentKind Kind()
	{
		return SegmentKind.Radial;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override bool IsDegenerate()
	{
		// Zero and negative radii both count as degenerate.
		return this.GetRadius() <= 0;
	}

	internal override PathNode Transform(in SampleFrame c, FillRule n, in Matrix3x2 o)
	{
		return this.ApplyTransform(in c, in o);
	}

	internal override Shape Subdivide(in SampleFrame c, out int n, out int o)
	{
		double s;
		var t = this.GetCenter();
		var u = this.GetRadiusPoint();
		var v = u - t;
		var p = t + new Vector2(-v.Y, v.X);
		// w maps unit space onto the segment: (1,0) goes to the radius point, (0,1) to the radius
		// vector turned a quarter turn, and the origin to the center.
		var w = new Matrix3x2(u.X - t.X, u.Y - t.Y, p.X - t.X, p.Y - t.Y, t.X, t.Y);

		// If the combined matrix cannot be inverted, the segment is returned unchanged with both
		// counts zero.
		if (Matrix3x2.Invert(w * this.eyd, out var ix))
		{
			var d = c;
			MatrixOps.afny(in ix, ref d);
			var e = v.Length();
			// f is the radius as a multiple of the center-to-radius-point distance.
			var f = this.GetRadius()/e;
			var g = false;
			s = 0;

			// When FloatMath.abfx accepts f - 1, the scale is fixed at 16 without solving.
			if (FloatMath.abfx(f - 1))
			{
				g = true;
				s = 16;
			}
			else
			{
				double h = d.ylr(), i = d.yls(), j = d.ylt(), k = d.ylu(), r;

				// Each pairing of h or j with i or k is solved, and the largest positive scale is
				// kept.
				if (TrySolveScale(h, i, f, out r))
				{
					g = true;
					s = r;
				}

				if (TrySolveScale(j, i, f, out r) && r > s)
				{
					g = true;
					s = r;
				}

				if (TrySolveScale(h, k, f, out r) && r > s)
				{
					g = true;
					s = r;
				}

				if (TrySolveScale(j, k, f, out r) && r > s)
				{
					g = true;
					s = r;
				}
			}

			if (g && s > 1)
			{
				n = 0;
				// s = 2.3 gives o = 2, so the radius point moves to three times the radius vector
				// and the new radius is three times the old.
				o = (int)global::System.Math.Ceiling(s - 1);
				var l = this.GetCenter();
				var cv = new Vector2(o + 1, 0);
				var m = MatrixOps.afny(in w, in cv);

				return new RadialSegment(l, m, (o + 1)*f*e, this.IsClockwise(), this.eye(), in this.eyd);
			}
			else
			{
				n = 0;
				o = 0;

				return this;
			}
		}
		else
		{
			n = 0;
			o = 0;

			return this;
		}
	}

	/// <summary>
	/// Takes the larger root of (c² − 1)d² + 2ad − (a² + b²) = 0 and succeeds only if it is
	/// positive; a = 1, b = 0, c = 2 gives roots −1 and 1/3, so d = 1/3.
	/// </summary>
	private static bool TrySolveScale(double a, double b, double c, out double d)
	{
		var a2 = a*a;
		var c2 = a2 + b*b;

		// When abfx accepts c - 1 the squared term drops and d = (a² + b²)/(2a), which fails when
		// abfx also accepts a.
		if (FloatMath.abfx(c - 1))
		{
			if (FloatMath.abfx(a))
			{
				d = double.NaN;

				return false;
			}

			d = c2/(2*a);

			return d > 0;
		}

		var cc = c*c - 1;
		var c3 = a2 + cc*c2;

		// A negative discriminant means there is no real root.
		if (c3 < 0)
		{
			d = double.NaN;

			return false;
		}

		c3 = global::System.Math.Sqrt(c3);
		// Max picks the larger root whatever the sign of cc.
		d = global::System.Math.Max((-a - c3)/cc, (-a + c3)/cc);

		return d > 0;
	}

	internal override void AddToHash(ref HashBuilder c)
	{
		c.ikv(this.GetCenter().GetHashCode());
		c.ikv(this.GetRadiusPoint().GetHashCode());
		c.ikv(this.GetRadius().GetHashCode());
		c.ikv(this.IsClockwise().GetHashCode());
		base.AddToHash(ref c);
	}

	public override bool Equals(Shape c)
	{
		// A shape that is not a RadialSegment casts to null and compares unequal.
		return this.IsEqualTo(c as RadialSegment);
	}

	public bool IsEqualTo(RadialSegment c)
	{
		return c != null && this.GetCenter() == c.GetCenter() && this.GetRadiusPoint() == c.GetRadiusPoint() && this.GetRadius() == c.GetRadius() && this.IsClockwise() == c.IsClockwise() && this.eye() == c.eye() && this.eyd == c.eyd;
	}

	public override string ToString2(string c, global::System.IFormatProvider n)
	{
		return string.Format(n, Strings.jho(409009668), this.GetCenter().ToString(c, n), this.GetRadiusPoint().ToString(c, n), this.GetRadius().ToString(c, n), this.IsClockwise(), this.eye(), MatrixOps.afnx(in this.eyd, c, n));
	}

	internal override Shape ReplaceMatrix(in Matrix3x2 c)
	{
		var a = c;

		// An equal matrix reuses this instance instead of allocating a new one.
		if (a.Equals(this.eyd))
		{
			return this;
		}
		else
		{
			return new RadialSegment(this.GetCenter(), this.GetRadiusPoint(), this.GetRadius(), this.IsClockwise(), this.eye(), in c);
		}
	}

	internal override Shape ConcatMatrix(in Matrix3x2 c)
	{
		var d = this.GetCenter();
		var e = this.GetRadiusPoint();
		var a = this.GetRadius();
		var f = this.IsClockwise();
		var g = this.eye();
		// The existing matrix comes first, so in Matrix3x2's row-vector order it is applied before
		// c.
		var b = this.eyd*c;

		return new RadialSegment(d, e, a, f, g, in b);
	}

	public RadialSegment ApplyTransform(in SampleFrame c, in Matrix3x2 n)
	{
		var a = this.GetCenter();
		var b = this.GetRadiusPoint();
		var d = this.GetRadius();
		var e = this.IsClockwise();
		// The result resets the fill rule to None and chains eyd, the frame's ymf() matrix and n
		// in that order.
		var f = FillRule.None;
		var g = this.eyd;
		SampleFrame h = c;
		var i = g*h.ymf()*n;

		return new RadialSegment(a, b, d, e, f, in i);
	}

	public static bool IsOutsideRadius(Vector2 a, Vector2 b, double c, out Vector2 d, out float e)
	{
		d = a - b;
		e = d.Length();

		// A point exactly at distance c is not outside.
		return e > c;
	}

	public static Vector2 Offset(Vector2 a, double b, Vector2 c, float d)
	{
		// Moves a along c by b/d; a = (0,0), b = 2, c = (1,0), d = 4 gives (0.5, 0).
		return a + (float)b/d*c;
	}
}
