/*
 * Codec that holds encoder options and, for each frame, creates a ScanlineProcessor, passing
 * itself along with the cache, frame and processing options. Its base is built with the faded
 * colour matrix.
 */
using System.Diagnostics.CodeAnalysis;

internal sealed class PixelProcessorFactory : BaseCodec
{
	private readonly EncoderOptions2 options;
	public PixelProcessorFactory(EncoderOptions2 options) : base(ColorMatrices.GetFaded())
	{
		this.options = options;
	}

	public EncoderOptions2 GetOptions()
	{
		return this.options;
	}

	public override FrameRenderer2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions processingOptions)
	{
		return new ScanlineProcessor<TPixel>(cache, this, frame, processingOptions);
	}
}
