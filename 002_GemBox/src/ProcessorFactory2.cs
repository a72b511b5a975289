/// <summary>
/// Holds a ProcessorConfiguration and creates a PixelProcessor4 for a given image cache, frame and
/// options, passing itself in so each processor can reach this factory.
/// </summary>
internal sealed class ProcessorFactory2 : ContentOperator
{
	private readonly ProcessorConfiguration configuration;

	public ProcessorFactory2(ProcessorConfiguration configuration)
	{
		this.configuration = configuration;
	}

	public ProcessorConfiguration GetConfiguration() => this.configuration;

	public FrameRenderer2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options)
		where TPixel : unmanaged, IPixel<TPixel> =>
		new PixelProcessor4<TPixel>(cache, this, frame, options);
}
