/// <summary>
/// Stores a width and height, each passed through Guard2.RequireLessThanOrEqual at construction. As
/// a ContentOperator, it creates a ResizeFrameRenderer for a frame, passing itself with the cache
/// and options.
/// </summary>
internal sealed class PixelSize : ContentOperator
{
	public PixelSize(int width, int height)
	{
		Guard2.RequireLessThanOrEqual(width, 0, ResourceStrings.ResolveString(1898388146));
		Guard2.RequireLessThanOrEqual(height, 0, ResourceStrings.ResolveString(1898388135));
		this.m_width = width;
		this.m_height = height;
	}

	public int GetWidth()
	{
		return this.m_width;
	}

	public int GetHeight()
	{
		return this.m_height;
	}

	public FrameRenderer2<TPixel> CreateRenderer<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new ResizeFrameRenderer<TPixel>(cache, this, frame, options);
	}

	private readonly int m_width;

	private readonly int m_height;
}
