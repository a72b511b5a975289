/// <summary>
/// Holds a ColorMatrix2 and builds a ColorMatrixProcessor for a frame, handing it this operator,
/// the cache and the options.
/// </summary>
internal class BaseCodec : ContentOperator
{
	private readonly ColorMatrix2 matrix;

	public BaseCodec(ColorMatrix2 matrix)
	{
		this.matrix = matrix;
	}

	public ColorMatrix2 GetConfiguration()
	{
		return matrix;
	}

	public virtual FrameRenderer2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new ColorMatrixProcessor<TPixel>(cache, this, frame, options);
	}
}
