/*
 * Stores a clip region, draw options and a callback that receives a graphics builder. For each
 * image frame it creates a new PixelProcessor, passing itself together with the frame, cache and
 * processing options.
 */
using System;

internal sealed class FrameProcessorFactory2 : ContentOperator
{
	private readonly ClipRegion source;
	private readonly DrawOptions options;
	private readonly Action<IGraphicsBuilder> callback;
	
	public FrameProcessorFactory2(ClipRegion source, DrawOptions options, Action<IGraphicsBuilder> callback)
	{
		this.source = source;
		this.options = options;
		this.callback = callback;
	}
	
	public ClipRegion Source()
	{
		return this.source;
	}
	
	public DrawOptions Options()
	{
		return this.options;
	}
	
	public Action<IGraphicsBuilder> Callback()
	{
		return this.callback;
	}
	
	public FrameRenderer2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> image, ProcessingOptions processingOptions) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new PixelProcessor<TPixel>(this, image, cache, processingOptions);
	}
}
