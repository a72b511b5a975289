/// <summary>
/// Holds a FilterBank and an enabled flag, and creates a PixelFrameRenderer for a frame, passing it
/// the cache, the options and this factory itself.
/// </summary>
internal sealed class PixelPipelineFactory : ContentOperator
{
	private readonly FilterBank source;
	private readonly bool enabled;

	public PixelPipelineFactory(FilterBank source, bool enabled)
	{
		this.source = source;
		this.enabled = enabled;
	}

	public FilterBank GetSource()
	{
		return source;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public FrameRenderer2<TPixel> CreateFrameRenderer<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		return new PixelFrameRenderer<TPixel>(cache, this, frame, options);
	}
}
