/*
 * Linear gradient from a start point to an end point, under a transform and a coordinate mode.
 * Offset extends the gradient across a bounding rectangle by whole gradient lengths. The transform
 * methods return new shaders, or this one when nothing changes, and equality compares points, mode
 * and matrix.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class LinearGradientShader : GradientShader
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector2 startPoint;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector2 endPoint;

	public LinearGradientShader(Vector2 start, Vector2 end, CoordinateMode2 mode, in Matrix3x2 matrix)
		: base(mode, in matrix)
	{
		startPoint = start;
		endPoint = end;
	}

	public Vector2 Start()
	{
		return startPoint;
	}

	public Vector2 End()
	{
		return endPoint;
	}

	[SpecialName]
	public override GradientType GetKind()
	{
		return GradientType.LinearVector;
	}

	/// <summary>
	/// Both points coinciding gives zero length, which also makes Offset's basis matrix singular.
	/// </summary>
	[SpecialName]
	public override bool IsEmpty()
	{
		return Start() == End();
	}

	/// <summary>
	/// Builds a matrix that maps (1,0) to end and (0,1) to a perpendicular through start, so
	/// gradient space has start at u=0 and end at u=1. The bounds are mapped into that space: left
	/// -2.3 gives before 3 and moves start to u=-3, and right 1.5 gives after 1 and moves end to
	/// u=2. A singular matrix yields zero counts and returns this shader.
	/// </summary>
	internal override Transformable Offset(in PreciseRect bounds, out int before, out int after)
	{
		Vector2 start = Start();
		Vector2 end = End();
		Vector2 direction = end - start;
		Vector2 normal = start + new Vector2(0f - direction.Y, direction.X);
		Matrix3x2 matrix = new Matrix3x2(
			end.X - start.X, end.Y - start.Y,
			normal.X - start.X, normal.Y - start.Y,
			start.X, start.Y);

		if (Matrix3x2.Invert(matrix * transform, out var inverse))
		{
			PreciseRect unitBounds = bounds;
			MatrixExtensions.ApplyToDoubleBounds(in inverse, ref unitBounds);
			double left = unitBounds.GetLeft();
			double right = unitBounds.GetRight();

			if (left < 0.0)
			{
				before = (int)Math.Ceiling(0.0 - left);
				start = MatrixExtensions.TransformPoint(in matrix, new Vector2(0 - before, 0f));
			}
			else
			{
				before = 0;
			}

			if (right > 1.0)
			{
				after = (int)Math.Ceiling(right - 1.0);
				end = MatrixExtensions.TransformPoint(in matrix, new Vector2(after + 1, 0f));
			}
			else
			{
				after = 0;
			}

			return new LinearGradientShader(start, end, GetMode(), in transform);
		}

		after = (before = 0);
		return this;
	}

	internal override void AddToHash(ref HashCode hash)
	{
		hash.Add(Start().GetHashCode());
		hash.Add(End().GetHashCode());
		base.AddToHash(ref hash);
	}

	public override bool Equals(Transformable other)
	{
		return IsEqualTo(other as LinearGradientShader);
	}

	public bool IsEqualTo(LinearGradientShader other)
	{
		return other != null && Start() == other.Start() && End() == other.End() && GetMode() == other.GetMode() && transform == other.transform;
	}

	public override string Format(string format, IFormatProvider provider)
	{
		return string.Format(provider, ResourceStrings.ResolveString(1898286470), Start().ToString(format, provider), End().ToString(format, provider), GetMode(), MatrixExtensions.FormatMatrix(in transform, format, provider));
	}

	/// <summary>
	/// Replaces the transform instead of composing it, and returns this shader when the matrix
	/// already equals it.
	/// </summary>
	internal override Transformable ApplyTransform(in Matrix3x2 matrix)
	{
		if (matrix.Equals(transform))
		{
			return this;
		}

		return new LinearGradientShader(Start(), End(), GetMode(), in matrix);
	}

	/// <summary>
	/// Returns a copy whose transform is the current one multiplied by matrix.
	/// </summary>
	internal override Transformable ApplyInverseTransform(in Matrix3x2 matrix)
	{
		Vector2 start = Start();
		Vector2 end = End();
		CoordinateMode2 mode = GetMode();
		Matrix3x2 combined = transform * matrix;
		return new LinearGradientShader(start, end, mode, in combined);
	}

	/// <summary>
	/// Places the bounds' matrix between the current transform and matrix, and uses the default
	/// coordinate mode.
	/// </summary>
	private protected override GradientShader ApplyTransform(in PreciseRect bounds, in Matrix3x2 matrix)
	{
		Vector2 start = Start();
		Vector2 end = End();
		CoordinateMode2 mode = default;
		Matrix3x2 current = transform;
		PreciseRect rect = bounds;
		Matrix3x2 combined = current * rect.ToMatrix() * matrix;
		return new LinearGradientShader(start, end, mode, in combined);
	}
}
