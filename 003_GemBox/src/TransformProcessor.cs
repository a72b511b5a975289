/// <summary>
/// Holds the source brush, skew matrix and options for a transform. The constructor checks the
/// source with two Guard calls and throws DocumentLoadException when MatrixHelper.anou rejects the
/// matrix. CreateProcessor passes this object to glt for each image frame.
/// </summary>
internal class TransformProcessor : ProtocolBase
{
	private readonly Brush2 source;
	private readonly System.Numerics.Matrix3x2 skewTransformMatrix;
	private readonly Header options;

	public TransformProcessor(System.Numerics.Matrix3x2 skewTransformMatrix, Brush2 source, Header options)
	{
		Guard.NotNull(source, StringTable.GetLabel(-535572498));
		Guard.rpy(source, StringTable.GetLabel(-535572498));

		if (MatrixHelper.anou(skewTransformMatrix))
			throw new DocumentLoadException(StringTable.GetLabel(-535574014));

		this.source = source;
		this.skewTransformMatrix = skewTransformMatrix;
		this.options = options;
	}

	public Brush2 GetSource()
	{
		return source;
	}

	public System.Numerics.Matrix3x2 GetMatrix()
	{
		return skewTransformMatrix;
	}

	public Header GetOptions()
	{
		return options;
	}

	public override Frame2<TPixel> CreateProcessor<TPixel>(Configuration f_gpt, ImageFrame<TPixel> e, RenderOptions f_bhm)
	{
		return new glt<TPixel>(f_gpt, this, e, f_bhm);
	}
}
