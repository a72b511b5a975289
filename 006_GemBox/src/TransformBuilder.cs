/*
 * Collects an ordered list of matrix factories, each taking a size, and multiplies them into one
 * Matrix3x2 when Build is called. Prepend puts a factory at the front of the list and Append at
 * the end. Fixed matrices are checked when added. Size-dependent ones, such as rotation or skew
 * without a center, are only checked through the final product. Build leaves the list intact, so
 * the builder can be built again for other sizes.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class TransformBuilder
{
	/// <summary>
	/// List order is multiplication order. With System.Numerics' row-vector convention, an earlier
	/// entry is applied to a point before a later one.
	/// </summary>
	private readonly List<Func<Size2, Matrix3x2>> transforms = new List<Func<Size2, Matrix3x2>>();

	public TransformBuilder PrependRotateDegrees(float angle)
	{
		return PrependRotateRadians(AngleConverter.DegreesToRadians(angle));
	}

	public TransformBuilder PrependRotateRadians(float angle)
	{
		// Without a center, the matrix depends on the size, so it is created by CreateSlideMatrix
		// at Build time.
		return Prepend(Func);

		Matrix3x2 Func(Size2 size)
		{
			return MatrixHelper.CreateSlideMatrix(angle, size);
		}
	}

	public TransformBuilder PrependRotateDegrees(float angle, Vector2 center)
	{
		return PrependRotateRadians(AngleConverter.DegreesToRadians(angle), center);
	}

	public TransformBuilder PrependRotateRadians(float angle, Vector2 center)
	{
		// With an explicit center the matrix is fixed and validated right away.
		return PrependMatrix(Matrix3x2.CreateRotation(angle, center));
	}

	public TransformBuilder AppendRotateDegrees(float angle)
	{
		return AppendRotateRadians(AngleConverter.DegreesToRadians(angle));
	}

	public TransformBuilder AppendRotateRadians(float angle)
	{
		return Append(Func);

		Matrix3x2 Func(Size2 size)
		{
			return MatrixHelper.CreateSlideMatrix(angle, size);
		}
	}

	public TransformBuilder AppendRotateDegrees(float angle, Vector2 center)
	{
		return AppendRotateRadians(AngleConverter.DegreesToRadians(angle), center);
	}

	public TransformBuilder AppendRotateRadians(float angle, Vector2 center)
	{
		return AppendMatrix(Matrix3x2.CreateRotation(angle, center));
	}

	public TransformBuilder PrependScale(float scale)
	{
		return PrependMatrix(Matrix3x2.CreateScale(scale));
	}

	public TransformBuilder PrependScale(FloatPoint scale)
	{
		return PrependScale((Vector2)scale);
	}

	public TransformBuilder PrependScale(Vector2 scale)
	{
		return PrependMatrix(Matrix3x2.CreateScale(scale));
	}

	public TransformBuilder AppendScale(float scale)
	{
		return AppendMatrix(Matrix3x2.CreateScale(scale));
	}

	public TransformBuilder AppendScale(FloatPoint scale)
	{
		return AppendScale((Vector2)scale);
	}

	public TransformBuilder AppendScale(Vector2 scale)
	{
		return AppendMatrix(Matrix3x2.CreateScale(scale));
	}

	/// <summary>
	/// The angles go to CreateOffsetMatrix unchanged, while the radians overload below uses
	/// CreateCropMatrix.
	/// </summary>
	public TransformBuilder PrependSkewDegrees(float angleX, float angleY)
	{
		return Prepend(Func);

		Matrix3x2 Func(Size2 size)
		{
			return MatrixHelper.CreateOffsetMatrix(angleX, angleY, size);
		}
	}

	public TransformBuilder PrependSkewRadians(float angleX, float angleY)
	{
		return Prepend(Func);

		Matrix3x2 Func(Size2 size)
		{
			return MatrixHelper.CreateCropMatrix(angleX, angleY, size);
		}
	}

	public TransformBuilder PrependSkewDegrees(float angleX, float angleY, Vector2 center)
	{
		// Both angles are converted before the fixed skew matrix is created.
		return PrependSkewRadians(AngleConverter.DegreesToRadians(angleX), AngleConverter.DegreesToRadians(angleY), center);
	}

	public TransformBuilder PrependSkewRadians(float angleX, float angleY, Vector2 center)
	{
		return PrependMatrix(Matrix3x2.CreateSkew(angleX, angleY, center));
	}

	public TransformBuilder AppendSkewDegrees(float angleX, float angleY)
	{
		return Append(Func);

		Matrix3x2 Func(Size2 size)
		{
			return MatrixHelper.CreateOffsetMatrix(angleX, angleY, size);
		}
	}

	public TransformBuilder AppendSkewRadians(float angleX, float angleY)
	{
		return Append(Func);

		Matrix3x2 Func(Size2 size)
		{
			return MatrixHelper.CreateCropMatrix(angleX, angleY, size);
		}
	}

	public TransformBuilder AppendSkewDegrees(float angleX, float angleY, Vector2 center)
	{
		return AppendSkewRadians(AngleConverter.DegreesToRadians(angleX), AngleConverter.DegreesToRadians(angleY), center);
	}

	public TransformBuilder AppendSkewRadians(float angleX, float angleY, Vector2 center)
	{
		return AppendMatrix(Matrix3x2.CreateSkew(angleX, angleY, center));
	}

	public TransformBuilder PrependTranslate(Coordinate offset)
	{
		return PrependTranslate((Vector2)offset);
	}

	public TransformBuilder PrependTranslate(Vector2 offset)
	{
		return PrependMatrix(Matrix3x2.CreateTranslation(offset));
	}

	public TransformBuilder AppendTranslate(Coordinate offset)
	{
		return AppendTranslate((Vector2)offset);
	}

	public TransformBuilder AppendTranslate(Vector2 offset)
	{
		return AppendMatrix(Matrix3x2.CreateTranslation(offset));
	}

	public TransformBuilder PrependMatrix(Matrix3x2 matrix)
	{
		// A degenerate matrix throws InvalidMatrixException here, before it is added to the list.
		ValidateMatrix(matrix);

		return Prepend(Func);

		Matrix3x2 Func(Size2 size)
		{
			return matrix;
		}
	}

	public TransformBuilder AppendMatrix(Matrix3x2 matrix)
	{
		ValidateMatrix(matrix);

		return Append(Func);

		Matrix3x2 Func(Size2 size)
		{
			return matrix;
		}
	}

	public Matrix3x2 Build(Size2 size)
	{
		// Wraps the size in a Context using LineStyle.bejd.
		return Build(new Context(LineStyle.bejd, size));
	}

	public Matrix3x2 Build(Context context)
	{
		Guard.ccmo(context.bwbj(), 0, ResourceStrings.GetString(-1865159031));
		Guard.ccmo(context.bwbl(), 0, ResourceStrings.GetString(-1865159031));

		// Starts from a translation by the negated bwbn value. If bwbn is (10, 20), that point
		// maps to the origin before any listed transform applies.
		var result = Matrix3x2.CreateTranslation((Vector2)(-context.bwbn()));

		// Every factory receives bwbp from the context.
		var size = context.bwbp();

		foreach (var item in transforms)
		{
			result *= item(size);
		}

		// Checks the product as well, since size-dependent factories are not validated when added.
		ValidateMatrix(result);

		return result;
	}

	private static void ValidateMatrix(Matrix3x2 matrix)
	{
		if (MatrixHelper.IsDegenerate(matrix))
			throw new InvalidMatrixException(ResourceStrings.GetString(-1865158941));
	}

	private TransformBuilder Prepend(Func<Size2, Matrix3x2> transform)
	{
		// Inserting at index 0 makes this the first transform applied after the starting
		// translation.
		transforms.Insert(0, transform);
		return this;
	}

	private TransformBuilder Append(Func<Size2, Matrix3x2> transform)
	{
		transforms.Add(transform);
		return this;
	}
}
