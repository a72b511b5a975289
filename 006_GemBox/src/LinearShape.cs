/*
 * Describes a linear gradient as a start point, an end point, brush units and a transform, and
 * never changes after construction. WithNewMatrix, ReplaceBy and BoundsCore build new instances;
 * WithNewMatrix returns this when the matrix is unchanged. TrimToBounds maps the bounds into the
 * gradient's axis frame, where start is 0 and end is 1. It then pushes the endpoints outward by
 * whole gradient lengths and reports how many lengths it added on each side.
 */
using System;
using System.Numerics;
using static System.Math;

internal sealed class LinearShape : TransformWrapper
{
	private readonly Vector2 _pt1;
	private readonly Vector2 _pt2;

	public LinearShape(Vector2 pt1, Vector2 pt2, BrushUnits units, in Matrix3x2 transform) : base(units, in transform)
	{
		this._pt1 = pt1;
		this._pt2 = pt2;
	}

	public Vector2 GetStart() => this._pt1;

	public Vector2 GetEnd() => this._pt2;

	public override GradientType ShapeKind => GradientType.LinearVector;

	public override bool IsDegenerate => this.GetStart() == this.GetEnd();

	internal override RenderableBase TrimToBounds(in Bounds v, out int left, out int right)
	{
		Vector2 start = this.GetStart();
		Vector2 end = this.GetEnd();
		Vector2 v1 = end - start;
		// vecG is start plus v1 turned a quarter turn, so the frame's second axis is perpendicular
		// to the gradient and of equal length.
		Vector2 vecG = start + new Vector2(-v1.Y, v1.X);

		// Maps object (1,0) to end, (0,1) to vecG and the origin to start.
		Matrix3x2 obj2scr = new Matrix3x2(
			end.X - start.X, end.Y - start.Y,
			vecG.X - start.X, vecG.Y - start.Y,
			start.X, start.Y);

		// The product is singular, for example when start equals end, and in that case the shape
		// is returned unchanged with zero counts.
		if (Matrix3x2.Invert(obj2scr * this.transform, out Matrix3x2 scr2obj))
		{
			Bounds xy = v;
			MatrixExtensions.Transform(in scr2obj, ref xy);
			double red = xy.Left();
			double green = xy.Right();

			if (red < 0)
			{
				// Example: red = -2.3 gives left = 3, and start moves to object x = -3, three
				// lengths before the old start.
				left = (int)Ceiling(-red);
				Vector2 extra = new(-left, 0);
				start = MatrixExtensions.Transform(in obj2scr, in extra);
			}
			else
			{
				left = 0;
			}

			if (green > 1)
			{
				// Example: green = 3.4 gives right = ceil(2.4) = 3, and end moves to object x = 4,
				// three lengths past the old end.
				right = (int)Ceiling(green - 1);
				Vector2 extra = new(right + 1, 0);
				end = MatrixExtensions.Transform(in obj2scr, in extra);
			}
			else
			{
				right = 0;
			}

			return new LinearShape(start, end, this.GetOwner(), in this.transform);
		}

		left = right = 0;
		return this;
	}

	internal override void AppendHash(ref HashCombiner h)
	{
		h.Update(this.GetStart().GetHashCode());
		h.Update(this.GetEnd().GetHashCode());
		base.AppendHash(ref h);
	}

	public override bool Equals(RenderableBase? obj) => this.EqualsShape(obj as LinearShape);

	/// <summary>
	/// Compares points and matrices exactly, with no float tolerance.
	/// </summary>
	public bool EqualsShape(LinearShape? obj) => obj != null &&
		this.GetStart() == obj.GetStart() &&
		this.GetEnd() == obj.GetEnd() &&
		this.GetOwner() == obj.GetOwner() &&
		this.transform == obj.transform;

	public override string ToString(string? format, IFormatProvider? formatProvider) =>
		string.Format(formatProvider,
		ResourceStrings.GetString(-1864919412),
		this.GetStart().ToString(format, formatProvider),
		this.GetEnd().ToString(format, formatProvider),
		this.GetOwner(),
		MatrixExtensions.ToFormattedString(in this.transform, format, formatProvider));

	internal override RenderableBase WithNewMatrix(in Matrix3x2 matrix)
	{
		if (matrix.Equals(this.transform)) return this;
		else return new LinearShape(this.GetStart(), this.GetEnd(), this.GetOwner(), in matrix);
	}

	internal override RenderableBase ReplaceBy(in Matrix3x2 matrix)
	{
		Vector2 pt1 = this.GetStart();
		Vector2 pt2 = this.GetEnd();
		BrushUnits units = this.GetOwner();
		// With System.Numerics row vectors, the existing transform is applied first and then
		// matrix.
		Matrix3x2 tempMatrix = this.transform * matrix;
		return new LinearShape(pt1, pt2, units, in tempMatrix);
	}

	private protected override TransformWrapper BoundsCore(in Bounds v, in Matrix3x2 t)
	{
		Vector2 pt1 = this.GetStart();
		Vector2 pt2 = this.GetEnd();
		// The bounds matrix is composed between the own transform and t, and the units are reset
		// to their default.
		Matrix3x2 tempMatrix = this.transform * v.ToMatrix() * t;
		return new LinearShape(pt1, pt2, default(BrushUnits), in tempMatrix);
	}
}
