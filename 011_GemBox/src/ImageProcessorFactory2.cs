/// <summary>
/// Works out a target pixel size and a placement rectangle from an image and a requested size
/// through bty.abwa. It passes itself to each processor it creates, so the processor can read the
/// source, the size and the rectangle from it.
/// </summary>
internal sealed class ImageProcessorFactory2 : ProcessorFactoryBase
{
	private readonly int width;

	private readonly int height;

	private readonly BoxRect transform;

	private readonly ayl source;

	public ImageProcessorFactory2(ayl image, BoxSize size)
	{
		// A null image, or an image whose whu() is null, is rejected before any sizes are
		// computed.
		Guard.NotNull(image, StringTable.bvwc(-1060722472));
		Guard.NotNull(image.whu(), StringTable.bvwc(-1060755608));
		Guard.NotNull(image.whu(), StringTable.bvwc(-1060755608));
		(BoxSize, BoxRect) tuple = bty.abwa(size, image);
		BoxSize targetSize = tuple.Item1;
		BoxRect targetRect = tuple.Item2;
		// Every field is assigned once here and stays fixed for the factory's lifetime.
		source = image;
		width = targetSize.cafd();
		height = targetSize.caff();
		transform = targetRect;
	}

	public int GetWidth()
	{
		return width;
	}

	public int GetHeight()
	{
		return height;
	}

	public BoxRect GetTransform()
	{
		return transform;
	}

	public ayl GetSource()
	{
		return source;
	}

	public override bwv<TPixel> CreateProcessor<TPixel>(RenderContext2 context, Canvas3<TPixel> canvas, BoxRect bounds)
	{
		return new isz<TPixel>(context, this, canvas, bounds);
	}
}
