/*
 * Converts packed 3-byte RGB data into pixels, one row of the target rectangle at a time, by
 * calling FromRgb24Bytes.
 */
using System;

internal sealed class Rgb24Unpacker<TPixel> : PixelReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	private readonly ImageCache cache;

	public Rgb24Unpacker(ImageCache cache)
	{
		this.cache = cache;
	}

	public override void Unpack(ReadOnlySpan<byte> data, ImageBuffer<TPixel> buffer, int left, int top, int width, int height)
	{
		int offset = 0;
		for (int y = top; y < top + height; y++)
		{
			Span<TPixel> row = buffer.GetRowSpan(y).Slice(left, width);
			// A row 5 pixels wide uses 15 bytes, and offset advances by that amount before the
			// next row.
			int byteCount = row.Length * 3;
			IValueInfo<TPixel>.Operations.FromRgb24Bytes(cache, data.Slice(offset, byteCount), row, row.Length);
			offset += byteCount;
		}
	}
}
