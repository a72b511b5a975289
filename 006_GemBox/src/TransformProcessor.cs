using System.Numerics;

/// <summary>
///   <para>Applies an affine transformation.</para>
/// </summary>
internal class TransformProcessor : DrawingOperation
{
	private readonly IBrush source;

	private readonly Matrix3x2 matrix;

	private readonly Size2 sampler;

	/// <summary>
	///   <para>Creates a new instance of this class.</para>
	/// </summary>
	public TransformProcessor(Matrix3x2 a, IBrush b, Size2 c)
	{
		Guard.NotNull<IBrush>(b, "Arg_Empty");
		Guard.ccmj<IBrush>(b, "Arg_Empty");
		// The matrix has to be invertible, since a degenerate one cannot be inverted.
		if (MatrixHelper.IsDegenerate(a))
			throw new InvalidMatrixException("CouldNotInverseMatrix");

		this.source = b;
		this.matrix = a;
		this.sampler = c;
	}

	public IBrush GetSource() => this.source;

	/// <summary>
	///   <para>Gets the affine transformation.</para>
	/// </summary>
	public Matrix3x2 GetMatrix() => this.matrix;

	public Size2 GetSampler() => this.sampler;

	#region Overrides

	public override ProcessorResult<TPixel> CreateProcessor<TPixel>(ExecutionSettings a, Image<TPixel> b, Context c) => new GridRenderer<TPixel>(a, this, b, c);

	#endregion
}
