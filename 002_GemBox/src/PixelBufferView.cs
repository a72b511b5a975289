/*
 * A stack-only view that forwards width, height and row-span requests to the image buffer it
 * wraps.
 */
using System;

internal ref struct PixelBufferView<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	private ImageBuffer<TPixel> buffer;

	internal PixelBufferView(ImageBuffer<TPixel> buffer)
	{
		this.buffer = buffer;
	}

	public int GetWidth()
	{
		return buffer.GetWidth();
	}

	public int GetHeight()
	{
		return buffer.GetHeight();
	}

	public Span<TPixel> GetRow(int y)
	{
		return buffer.GetRowSpan(y);
	}
}
