/// <summary>
/// A renderer factory that adds a thread count to the shared precision, antialiasing and
/// subsampling settings and passes all of them to an ImageRenderer2 for each canvas and bounds.
/// </summary>
internal sealed class PixelRendererFactory : RendererFactoryBase
{
	private readonly int threadCount;

	public PixelRendererFactory(int precision, bool antialias, int subsampling, int threadCount)
		: base(precision, antialias, subsampling)
	{
		this.threadCount = threadCount;
	}

	public int GetThreadCount() => this.threadCount;

	public override ImageProcessor<TPixel> CreateRenderer<TPixel>(RenderContext2 context, Canvas3<TPixel> canvas, BoxRect bounds) =>
		new ImageRenderer2<TPixel>(context, this.GetPrecision(), this.IsAntialiasing(), this.GetSubsampling(), this.GetThreadCount(), canvas, bounds);
}
