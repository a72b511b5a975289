/*
 * Describes a radial gradient as a center, an edge point, a radius, a flag, brush units and a
 * transform, and never changes after construction; transform methods return new instances.
 * TrimToBounds builds a frame with the center at the origin and the edge point at (1,0), maps the
 * bounds into it and finds how far the gradient must reach to cover their corners. It then grows
 * the edge point and radius by whole steps to match. TryComputeDelta and Advance move a point away
 * from a handle by a set distance.
 */
using System;
using System.Numerics;
using static System.Math;

internal sealed class RadialShape : TransformWrapper
{
	private readonly Vector2 _center;
	private readonly Vector2 _focus;
	private readonly double _radius;
	private readonly bool _radial;

	public RadialShape(Vector2 center, Vector2 focus, double radius, bool radial, BrushUnits units, in Matrix3x2 transform) : base(units, in transform)
	{
		this._center = center;
		this._focus = focus;
		this._radius = radius;
		this._radial = radial;
	}

	public Vector2 GetCenter() => this._center;

	public Vector2 GetEdgePoint() => this._focus;

	public double GetRadius() => this._radius;

	public bool IsClockwise() => this._radial;

	public override GradientType ShapeKind => GradientType.Radial;

	public override bool IsDegenerate => this.GetRadius() <= 0;

	internal override RenderableBase TrimToBounds(in Bounds v, out int left, out int right)
	{
		Vector2 start = this.GetCenter();
		Vector2 end = this.GetEdgePoint();
		Vector2 p = end - start;
		// Adds p turned a quarter turn to the center, giving a perpendicular axis of equal length.
		Vector2 vector = start + new Vector2(-p.Y, p.X);

		Matrix3x2 obj2scr = new(
			end.X - start.X, end.Y - start.Y,
			vector.X - start.X, vector.Y - start.Y,
			start.X, start.Y);

		// Singular when the center equals the edge point or the transform cannot be inverted; the
		// shape is then returned unchanged.
		if (!Matrix3x2.Invert(obj2scr * this.transform, out Matrix3x2 scr2obj))
		{
			left = right = 0;
			return this;
		}

		var tempVec = v;
		MatrixExtensions.Transform(in scr2obj, ref tempVec);
		double length = p.Length();
		// factor is the radius measured in center-to-edge distances, for example radius 10 over
		// distance 5 gives 2.
		double factor = this.GetRadius() / length;
		bool hasPosRootsForScr = false;
		double maxPosRoot = 0;

		// When the radius equals that distance, the corners are not tested and a fixed reach of 16
		// is used.
		if (FloatMath.IsZero(factor - 1))
		{
			hasPosRootsForScr = true;
			maxPosRoot = 16;
		}
		else
		{
			double x0 = tempVec.Left();
			double y = tempVec.Top();
			double x1 = tempVec.Right();
			double yNorm = tempVec.Bottom();

			// Keeps the largest positive root among the four corners of the mapped bounds.
			if (HasPositiveSquareRoots(x0, y, factor, out double root))
			{
				hasPosRootsForScr = true;
				maxPosRoot = root;
			}

			if (HasPositiveSquareRoots(x1, y, factor, out root) && root > maxPosRoot)
			{
				hasPosRootsForScr = true;
				maxPosRoot = root;
			}

			if (HasPositiveSquareRoots(x0, yNorm, factor, out root) && root > maxPosRoot)
			{
				hasPosRootsForScr = true;
				maxPosRoot = root;
			}

			if (HasPositiveSquareRoots(x1, yNorm, factor, out root) && root > maxPosRoot)
			{
				hasPosRootsForScr = true;
				maxPosRoot = root;
			}
		}

		// Only a reach beyond 1 is extended, and left always stays 0. Example: maxPosRoot 3.2
		// gives right = 3, the edge point at object x = 4 and a radius of 4 * factor * length,
		// which is 40 for factor 2 and length 5.
		if (hasPosRootsForScr && maxPosRoot > 1)
		{
			left = 0;
			right = (int)Ceiling(maxPosRoot - 1);
			Vector2 e = this.GetCenter();
			Vector2 extra = new(right + 1, 0);
			return new RadialShape(e, MatrixExtensions.Transform(in obj2scr, in extra),
				(right + 1) * factor * length, this.IsClockwise(), this.GetOwner(), in this.transform);
		}
		else
		{
			left = right = 0;
			return this;
		}
	}

	/// <summary>
	/// Solves (factor² − 1)t² + 2xt − (x² + y²) = 0 for t and reports its larger root and whether
	/// that root is positive. Example: x = 2, y = 0, factor 2 gives the roots -2 and 0.667, so it
	/// returns true with 0.667.
	/// </summary>
	private static bool HasPositiveSquareRoots(double x, double y, double factor, out double rootOut)
	{
		double aa = x * x;
		double bb = aa + y * y;
		if (FloatMath.IsZero(factor - 1))
		{
			// With factor 1 the equation is linear, giving t = (x² + y²) / 2x, and a zero x has no
			// solution.
			if (FloatMath.IsZero(x))
			{
				rootOut = double.NaN;
				return false;
			}
			else
			{
				rootOut = bb / (2.0 * x);
				return rootOut > 0;
			}
		}
		else
		{
			double f = factor * factor - 1;
			double s = aa + f * bb;

			// A negative discriminant means there is no real root.
			if (s < 0)
			{
				rootOut = double.NaN;
				return false;
			}

			s = Sqrt(s);
			double n1 = (-x - s) / f;
			double n2 = (-x + s) / f;
			rootOut = Max(n1, n2);
			return rootOut > 0;
		}
	}

	internal override void AppendHash(ref HashCombiner h)
	{
		h.Update(this.GetCenter().GetHashCode());
		h.Update(this.GetEdgePoint().GetHashCode());
		h.Update(this.GetRadius().GetHashCode());
		h.Update(this.IsClockwise().GetHashCode());
		base.AppendHash(ref h);
	}

	public override bool Equals(RenderableBase? obj) => this.EqualsShape(obj as RadialShape);

	/// <summary>
	/// Compares all fields exactly, with no float tolerance.
	/// </summary>
	public bool EqualsShape(RadialShape? obj) => obj != null &&
		this.GetCenter() == obj.GetCenter() &&
		this.GetEdgePoint() == obj.GetEdgePoint() &&
		this.GetRadius() == obj.GetRadius() &&
		this.IsClockwise() == obj.IsClockwise() &&
		this.GetOwner() == obj.GetOwner() &&
		this.transform == obj.transform;

	public override string ToString(string? format, IFormatProvider? formatProvider) =>
		string.Format(formatProvider,
		ResourceStrings.GetString(-1864919807),
		this.GetCenter().ToString(format, formatProvider),
		this.GetEdgePoint().ToString(format, formatProvider),
		this.GetRadius().ToString(format, formatProvider),
		this.IsClockwise(),
		this.GetOwner(),
		MatrixExtensions.ToFormattedString(in this.transform, format, formatProvider));

	internal override RenderableBase WithNewMatrix(in Matrix3x2 matrix)
	{
		if (matrix.Equals(this.transform)) return this;
		else return new RadialShape(this.GetCenter(), this.GetEdgePoint(), this.GetRadius(), this.IsClockwise(), this.GetOwner(), in matrix);
	}

	internal override RenderableBase ReplaceBy(in Matrix3x2 matrix)
	{
		Vector2 center = this.GetCenter();
		Vector2 focus = this.GetEdgePoint();
		double radius = this.GetRadius();
		bool radial = this.IsClockwise();
		BrushUnits units = this.GetOwner();
		// The existing transform is applied first and then matrix.
		Matrix3x2 tempMatrix = this.transform * matrix;
		return new RadialShape(center, focus, radius, radial, units, in tempMatrix);
	}

	private protected override TransformWrapper BoundsCore(in Bounds v, in Matrix3x2 t)
	{
		Vector2 center = this.GetCenter();
		Vector2 focus = this.GetEdgePoint();
		double radius = this.GetRadius();
		bool radial = this.IsClockwise();
		// The bounds matrix is composed between the own transform and t, and the units are reset
		// to their default.
		Matrix3x2 tempMatrix = this.transform * v.ToMatrix() * t;
		return new RadialShape(center, focus, radius, radial, default(BrushUnits), in tempMatrix);
	}

	public static bool TryComputeDelta(Vector2 startPos, Vector2 radiusHandle,
		double scale, out Vector2 v, out float l)
	{
		// v points from radiusHandle to startPos, and the result is true only when that distance
		// is strictly greater than scale.
		v = startPos - radiusHandle;
		l = v.Length();
		return l > scale;
	}

	/// <summary>
	/// Moves startPos a further scale units along v; l must be v's length. Example: startPos (0,0),
	/// v (3,4), l 5 and scale 10 give (6,8).
	/// </summary>
	public static Vector2 Advance(Vector2 startPos, double scale, Vector2 v, float l) => startPos + (float)scale / l * v;
}
