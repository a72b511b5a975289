/// <summary>
/// Filter settings that also hold a pixel-layout value. For any pixel type, CreateFrame builds a
/// BufferedFrameRenderer from the cache, image and bounds, together with the base size,
/// separability, step and that layout.
/// </summary>
internal sealed class FrameFactory : FilterSettingsBase
{
	private readonly int pixelLayout;

	public FrameFactory(int source_bpc, bool has_color, int buffer_size, int buffer_cursor) : base(source_bpc, has_color, buffer_size)
	{
		this.pixelLayout = buffer_cursor;
	}

	public int GetPixelLayout()
	{
		return this.pixelLayout;
	}

	public override FrameRenderer2<TPixel> CreateFrame<TPixel>(ImageCache cache, ImageFrame<TPixel> image, ProcessingOptions bounds)
	{
		return new BufferedFrameRenderer<TPixel>(cache, this.GetSize(), this.IsSeparable(), this.GetStep(), this.GetPixelLayout(), image, bounds);
	}
}
