/*
 * ivr subclass built either from a matrix through the base constructor or from a size given to
 * bxla().bobu as a point, with zero as the default. SetTransform passes a matrix to bxla().bobr.
 */
using System.Numerics;

internal class TransformState : ivr
{
	public TransformState()
		: this(Vector2.Zero)
	{
	}

	public TransformState(Matrix3x2 matrix)
		: base(matrix)
	{
	}

	public TransformState(Vector2 size)
	{
		bxla().bobu((Point2F)size);
	}

	public void SetTransform(Matrix3x2 matrix)
	{
		bxla().bobr(matrix);
	}
}
