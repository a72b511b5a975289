/*
 * TransformProcessor for a pure offset. The public constructors build an offset matrix from the
 * offsets and size, then pass it, a brush (frv.bdrn() when none is given) and the size transformed
 * by that matrix to the base.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class TranslationTransform : TransformProcessor
{
	private readonly float offsetX;

	private readonly float offsetY;

	public TranslationTransform(float offsetX, float offsetY, Size2 size) : this(offsetX, offsetY, frv.bdrn(), size)
	{
	}

	public TranslationTransform(float offsetX, float offsetY, IBrush brush, Size2 size) : this(MatrixHelper.CreateOffsetMatrix(offsetX, offsetY, size), brush, size)
	{
		// Stored separately because the base receives only the matrix.
		this.offsetX = offsetX;
		this.offsetY = offsetY;
	}

	private TranslationTransform(Matrix3x2 matrix, IBrush brush, Size2 size) : base(matrix, brush, MatrixHelper.TransformSize(size, matrix))
	{
	}

	public float GetOffsetX()
	{
		return this.offsetX;
	}

	public float GetOffsetY()
	{
		return this.offsetY;
	}
}
