/// <summary>
/// Holds a ClipRegion target and an Equatable style as a ContentOperator. For any pixel type it
/// creates a ClipRenderer, passing itself along with the cache, frame and options.
/// </summary>
internal sealed class RendererFactory : ContentOperator
{
	private readonly Equatable style;
	private readonly ClipRegion target;
	
	public RendererFactory(ClipRegion target, Equatable style)
	{
		this.style = style;
		this.target = target;
	}
	
	public Equatable GetStyle()
	{
		return this.style;
	}
	
	public ClipRegion GetTarget()
	{
		return this.target;
	}

	public FrameRenderer2<TPixel> CreateRenderer<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new ClipRenderer<TPixel>(cache, this, frame, options);
	}
}
