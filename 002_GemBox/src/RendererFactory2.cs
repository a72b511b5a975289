/// <summary>
/// Supplies an OrientationFilter as the frame renderer for a given image frame, cache and
/// processing options.
/// </summary>
internal sealed class RendererFactory2 : ContentOperator
{
	public FrameRenderer2<TPixel> CreateRenderer<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new OrientationFilter<TPixel>(cache, frame, options);
	}
}
