/*
 * Abstract base for an image that holds a render context, a width and height, and an owner. It
 * reports its size, and bounds anchored at (0,0). Dispose hands cleanup to the subclass's
 * DisposeResources and suppresses finalization. CreateFromSpan builds an ImageSource2 from the
 * first width * height pixels of a span.
 */
using System;
using System.Diagnostics;

internal abstract class ImageInfo : IPageSource, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RenderContext2 renderContext;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int height;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ImageOwner owner;

	protected abstract void DisposeResources(bool disposing);

	protected ImageInfo(RenderContext2 context, int width, int height, ImageOwner owner)
	{
		Guard.NotNull(context, StringTable.bvwc(-1060721728));
		Guard.NotNull(owner, StringTable.bvwc(-1060742987));
		// A null context is replaced by RenderContext2.Default(); this fallback matters only if
		// the guard above lets null through.
		this.renderContext = ((context == null) ? RenderContext2.Default() : context);
		SetWidth(width);
		SetHeight(height);
		this.owner = owner;
	}

	public int GetWidth()
	{
		return width;
	}

	private void SetWidth(int value)
	{
		width = value;
	}

	public int GetHeight()
	{
		return height;
	}

	private void SetHeight(int value)
	{
		height = value;
	}

	public ImageOwner GetOwner()
	{
		return owner;
	}

	RenderContext2 IPageSource.GetPage()
	{
		return renderContext;
	}

	public BoxSize GetSize()
	{
		return new BoxSize(GetWidth(), GetHeight());
	}

	public BoxRect GetBounds()
	{
		// The bounds always start at (0,0) and span the current width and height.
		return new BoxRect(0, 0, GetWidth(), GetHeight());
	}

	public void Dispose()
	{
		DisposeResources(disposing: true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Lets a subclass resize the image after construction; GetSize and GetBounds reflect the
	/// change at once.
	/// </summary>
	internal void SetSize(BoxSize size)
	{
		SetWidth(size.cafd());
		SetHeight(size.caff());
	}

	internal static ImageSource2<TPixel> CreateFromSpan<TPixel>(RenderContext2 context, ReadOnlySpan<TPixel> pixels, int width, int height) where TPixel : unmanaged, IPixel<TPixel>
	{
		// Example: 4 x 3 needs 12 pixels. Guard.AtLeast receives the span length and this count.
		int count = width * height;
		Guard.AtLeast(pixels.Length, count, StringTable.bvwc(-1060721220));
		ImageSource2<TPixel> result = new ImageSource2<TPixel>(context, width, height);
		// Pixels past width * height are dropped, so a longer span is allowed and only its prefix
		// is copied into the result.
		pixels = pixels.Slice(0, count);
		PixelHelper.bvhy(pixels, result.cfrv.cfay);
		return result;
	}
}
