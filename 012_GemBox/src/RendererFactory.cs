/// <summary>
/// A resampler setup that adds a sample size to radius, wrapping and lanes, and passes all four to
/// each processor it creates.
/// </summary>
internal sealed class RendererFactory : ResamplerBase
{
	private readonly int sampleSize;
	public RendererFactory(int radius, bool isWrapping, int lanes, int sampleSize) : base(radius, isWrapping, lanes)
	{
		this.sampleSize = sampleSize;
	}

	public int GetSampleSize()
	{
		return this.sampleSize;
	}

	public override IRenderScope<TPixel> CreateProcessor<TPixel>(RenderContext context, BufferDescriptor<TPixel> buffer, Placement placement)
	{
		// Every call builds a new processor for the given context, buffer and placement.
		return new ImageProcessor3<TPixel>(context, this.GetRadius(), this.GetIsWrapping(), this.GetLanes(), this.GetSampleSize(), buffer, placement);
	}
}
