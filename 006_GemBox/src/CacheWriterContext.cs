/*
 * Stores the render settings, pixel buffer, filter context and image size given to its
 * constructor; Dispose does nothing, so none of these objects is released here.
 */
using System;

internal sealed class CacheWriterContext<TElement> : IDisposable
	where TElement : unmanaged, IElementType<TElement>
{
	private RenderSettings settings;
	private PixelBuffer<TElement> buffer;
	private FilterContext context;
	private ImageSize imageSize;

	public CacheWriterContext(RenderSettings settings, PixelBuffer<TElement> buffer, FilterContext context, ImageSize imageSize)
	{
		this.settings = settings;
		this.buffer = buffer;
		this.context = context;
		this.imageSize = imageSize;
	}

	public void Dispose()
	{
	}
}
