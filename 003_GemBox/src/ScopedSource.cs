/*
 * Pixel decoder that stores a render context and an enabled switch, both fixed at construction.
 */
using System.Numerics;

sealed partial class ScopedSource<TPixel> : PixelDecoder<TPixel>
	where TPixel : unmanaged, IPixel<TPixel>
{
	public ScopedSource(RenderContext context, bool enabled)
		: base()
	{
		this.context = context;
		this.enabled = enabled;
	}
}
