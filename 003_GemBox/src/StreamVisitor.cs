/// <summary>
/// Holds a StreamTarget, exposed through GetQuantizer, and a flag for keeping the palette. For each
/// frame it creates a FrameQuantizer, passing itself along with the configuration, the frame and
/// the options.
/// </summary>
internal sealed class StreamVisitor : Operation {
	private readonly bool keepPalette;

	public StreamVisitor(StreamTarget streamTarget, bool keepPalette)
	{
		target = streamTarget;
		this.keepPalette = keepPalette;
	}

	public StreamTarget GetQuantizer()
	{
		return target;
	}

	public bool IsKeepingPalette()
	{
		return keepPalette;
	}

	public IQuantizer<TPixel> CreateFrameProcessor<TPixel>(Configuration configuration, ImageFrame<TPixel> frame,
		RenderOptions options) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new FrameQuantizer<TPixel>(configuration, this, frame, options);
	}
}
