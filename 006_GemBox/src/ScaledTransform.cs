/*
 * Applies an optional offset, then an optional matrix, then a colour transform between the source
 * and target spaces to each colour vector.
 */
using System;

internal sealed class ScaledTransform : ColorMath
{
	#region Fields

	private readonly ColorVector? offset;
	private readonly MatrixValue matrix;
	private readonly ColorTransformBase transform;
	#endregion

	#region Constructors

	public ScaledTransform(ColorVector source, ColorVector? target, ColorVector? offset, MatrixValue matrix)
	{
		// A zero offset is stored as null, so Transform skips it.
		this.offset = !offset.HasValue || !offset.GetValueOrDefault().IsZero() ? offset : null;
		// A matrix that is nearly but not exactly identity is replaced by default(MatrixValue);
		// any other matrix is kept as given.
		this.matrix = matrix.IsIdentity() || !matrix.IsNearlyIdentity() ? matrix : default(MatrixValue);
		this.transform = ColorTransformBase.Create(source, target);
	}
	#endregion

	#region Methods

	public override ColorVector Transform(ColorVector color)
	{
		if (this.offset.HasValue)
		{
			color.Offset(this.offset.GetValueOrDefault());
		}

		if (!this.matrix.IsIdentity())
		{
			color *= this.matrix;
		}

		return this.transform.Transform(color);
	}

	/// <summary>
	/// Reads the first three inputs as one colour and writes three outputs; a span shorter than 3
	/// throws IndexOutOfRangeException.
	/// </summary>
	public void Transform(Span<double> input, Span<double> output)
	{
		var color = this.Transform(new ColorVector(input[0], input[1], input[2]));

		output[0] = color.X;
		output[1] = color.Y;
		output[2] = color.Z;
	}
	#endregion
}
