/*
 * Decodes 1-bit packed pixels into a buffer region, reading the most significant bit first. A 0
 * bit becomes black and a 1 bit white. Each row begins a new byte, so a 10-pixel row consumes 2
 * bytes, and the last byte may be only partly used.
 */
using System;

internal sealed class MonochromeDecoder<T> : PixelDecoderBase<T> where T : unmanaged, IPixel<T>
{
	public MonochromeDecoder()
		: base()
	{
	}

	public override void DecodeBits(ReadOnlySpan<Byte> encodedPixels, ImageBuffer<T> pixels, Int32 x, Int32 y, Int32 width, Int32 height)
	{
		T pixel = default;
		Int32 i = 0;

		MonochromePalette black = MonochromePalette.Black;
		MonochromePalette whiteSpace = MonochromePalette.White;

		for (Int32 j = y; j < y + height; j++)
		{
			for (Int32 k = x; k < x + width; k += 8)
			{
				Byte b = encodedPixels[i++];
				// Caps the last byte of a row at the pixels left, so width 10 reads 8 bits and
				// then 2.
				Int32 count = Math.Min(x + width - k, 8);

				for (Int32 l = 0; l < count; l++)
				{
					// Parsed as (b >> (7 − l)) & 1, giving bit 7 for the first pixel of each byte.
					Int32 zb = b >> 7 - l & 1;

					pixel.FromColor(zb == 0 ? black : whiteSpace);
					pixels[k + l, j] = pixel;
				}
			}
		}
	}
}
