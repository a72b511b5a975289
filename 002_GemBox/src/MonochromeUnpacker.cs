/*
 * Unpacks 1-bit pixels, most significant bit first, writing black for 0 and white for 1; every row
 * starts on a new byte.
 */
using System;

internal sealed class MonochromeUnpacker<TPixel> : PixelReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	public MonochromeUnpacker()
	{
	}

	public override void Unpack(ReadOnlySpan<byte> data, ImageBuffer<TPixel> buffer, int left, int top, int width, int height)
	{
		TPixel pixel = default;
		int offset = 0;
		Brush2 black = Brush2.Black;
		Brush2 white = Brush2.White;

		for (int y = top; y < top + height; y++)
		{
			for (int x = left; x < left + width; x += 8)
			{
				byte bits = data[offset++];
				// The final byte of a row may be partial; with width 10, the second byte supplies
				// 2 pixels and its low 6 bits are ignored.
				int count = Math.Min(left + width - x, 8);
				for (int bit = 0; bit < count; bit++)
				{
					int value = (bits >> (7 - bit)) & 1;
					pixel.SetColor((ColorData)(value == 0 ? black : white));
					buffer[x + bit, y] = pixel;
				}
			}
		}
	}
}
