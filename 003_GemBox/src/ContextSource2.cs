/*
 * Holds a configuration, a pixel width and height, and a color source, and exposes the dimensions
 * as a size or as a rectangle anchored at 0,0. Subclasses implement Dispose(bool); the public
 * Dispose calls it with true and then suppresses finalization. The static CreateFromPixels builds
 * a new pixel image from a span of pixels.
 */
using System;
using System.Diagnostics;

internal abstract class ContextSource2 : INativeWrapper, IDisposable
{
	protected abstract void Dispose(bool disposing);

	/// <summary>
	/// If configuration is still null when it is assigned, Configuration.GetDefault() is used
	/// instead. Width and height are stored without any range check.
	/// </summary>
	protected ContextSource2(Configuration configuration, int pixelWidth, int pixelHeight, ColorSource colorSource)
	{
		Guard.NotNull<Configuration>(configuration, StringTable.GetLabel(-535608588));
		Guard.NotNull<ColorSource>(colorSource, StringTable.GetLabel(-535580391));
		this.configuration = configuration ?? Configuration.GetDefault();
		SetWidth(pixelWidth);
		SetHeight(pixelHeight);
		this.colorSource = colorSource;
	}

	public int Width()
	{
		return width;
	}

	private void SetWidth(int value)
	{
		width = value;
	}

	public int Height()
	{
		return height;
	}

	private void SetHeight(int value)
	{
		height = value;
	}

	public ColorSource ColorProfile()
	{
		return colorSource;
	}

	Configuration INativeWrapper.GetConfiguration()
	{
		return configuration;
	}

	public Header ToSize()
	{
		return new Header(Width(), Height());
	}

	public RenderOptions ToRectangle()
	{
		return new RenderOptions(0, 0, Width(), Height());
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Replaces both dimensions with the header's X and Y values; no pixel data is changed.
	/// </summary>
	internal void SetSize(Header value)
	{
		SetWidth(value.GetX());
		SetHeight(value.GetY());
	}

	/// <summary>
	/// The span must hold at least trimmedWidth * trimmedHeight pixels, and only that many are
	/// copied. Example: for 4 by 3, a 20-pixel span is cut to its first 12.
	/// </summary>
	internal static PixelImage<TPixel> CreateFromPixels<TPixel>(Configuration configuration, ReadOnlySpan<TPixel> pixels, int trimmedWidth, int trimmedHeight) where TPixel : unmanaged, IPixel<TPixel>
	{
		int num = trimmedWidth * trimmedHeight;
		Guard.AtLeast(pixels.Length, num, StringTable.GetLabel(-535608184));
		PixelImage<TPixel> abstractImage = new PixelImage<TPixel>(configuration, trimmedWidth, trimmedHeight);
		pixels = pixels.Slice(0, num);
		PixelOperations.CopyPixels<TPixel>(pixels, abstractImage.Frame.PixelBuffer);
		return abstractImage;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Configuration configuration;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int height;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ColorSource colorSource;
}
