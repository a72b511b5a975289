/// <summary>
/// Operation holding a width and height, each passed through Guard.rqd with 0 on construction. It
/// creates a BufferedFilter for a frame, handing itself to the filter.
/// </summary>
internal sealed class ImageDimensions2 : Operation
{
	private readonly int width;

	private readonly int height;

	public ImageDimensions2(int width, int height)
	{
		Guard.rqd(width, 0, StringTable.GetLabel(-535573464));
		Guard.rqd(height, 0, StringTable.GetLabel(-535573467));
		this.width = width;
		this.height = height;
	}
	public int Width()
	{
		return width;
	}

	public int Height()
	{
		return height;
	}

	public IQuantizer<TPixel> CreateFrame<TPixel>(Configuration configuration, ImageFrame<TPixel> frame, RenderOptions options) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new BufferedFilter<TPixel>(configuration, this, frame, options);
	}
}
