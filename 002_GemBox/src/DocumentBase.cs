/*
 * Keeps a brush sequence together with resample settings and produces pixel frames from them.
 * CreateFrame sizes a pixel buffer to the smaller of the brush count and
 * settings.GetSampleCount(), passes the stored brushes and that buffer to Brush2.xye, and wraps
 * the buffer in a MemoryFrame.
 */
using System;

internal partial class DocumentBase : AffineMatrix
{
	private readonly ResampleSettings options;

	public DocumentBase(ReadOnlyMemory<Brush2> brushes)
		: this(brushes, new ResampleSettings())
	{
	}

	public DocumentBase(ReadOnlyMemory<Brush2> brushes, ResampleSettings settings)
	{
		Guard2.RequireLessThanOrEqual(brushes.Length, 0, ResourceStrings.ResolveString(1898413116));
		Guard2.RequireNotNull(settings, ResourceStrings.ResolveString(1898441139));
		biev = brushes;
		options = settings;
	}

	public ResampleSettings Options => options;

	public IImageFrame<TPixel> CreateFrame<TPixel>(ImageCache cache, ResampleSettings settings)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		Guard2.RequireNotNull(settings, ResourceStrings.ResolveString(1898441139));
		TPixel[] pixels = new TPixel[Math.Min(biev.Length, settings.GetSampleCount())];
		Brush2.xye(cache, biev.Span, pixels.AsSpan());
		return new MemoryFrame<TPixel>(cache, settings, pixels);
	}
}
