/*
 * Decodes 1-bit packed pixels into a buffer region, reading the most significant bit first. A 0
 * bit becomes white and a 1 bit black. Each row starts on a fresh byte, so a 10-pixel row uses 2
 * bytes, and only the top 2 bits of the second byte are read.
 */
using System;

internal sealed class InvertedMonochromeDecoder<T> : PixelDecoderBase<T> where T : unmanaged, IPixel<T>
{
	public InvertedMonochromeDecoder()
		: base()
	{
	}

	public override void DecodeBits(ReadOnlySpan<Byte> encodedPixels, ImageBuffer<T> pixels, Int32 x, Int32 y, Int32 width, Int32 height)
	{
		T pixel = default;
		Int32 i = 0;

		// Here the local named black holds White and whiteSpace holds Black.
		MonochromePalette black = MonochromePalette.White;
		MonochromePalette whiteSpace = MonochromePalette.Black;

		for (Int32 j = y; j < y + height; j++)
		{
			for (Int32 k = x; k < x + width; k += 8)
			{
				Byte b = encodedPixels[i++];
				Int32 count = Math.Min(x + width - k, 8);

				for (Int32 l = 0; l < count; l++)
				{
					// Parsed as (b >> (7 − l)) & 1, so l = 0 reads bit 7.
					Int32 zb = b >> 7 - l & 1;

					pixel.FromColor(zb == 0 ? black : whiteSpace);
					pixels[k + l, j] = pixel;
				}
			}
		}
	}
}
