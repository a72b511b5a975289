/*
 * Decodes 4-bit greyscale samples packed two per byte, high nibble first, into the given rectangle
 * of the pixel buffer. Each nibble n is inverted and widened to a byte as (15 - n) * 17. So 0
 * becomes 255, 15 becomes 0 and 3 becomes 204. The grey value is converted to TPixel through cdl.
 */
using System;

namespace GemBox.Spreadsheet.Pdf;

internal sealed class InvertedNibbleDecoder<TPixel> : PixelReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	public InvertedNibbleDecoder()
	{
	}

	public override void Decode(ReadOnlySpan<byte> data, PixelBuffer2<TPixel> pixels, int left, int top, int width, int height)
	{
		TPixel pixel = default(TPixel);
		int offset = 0;
		cdl gray = default(cdl);
		bool hasOddPixel = (width & 1) == 1;
		int bottom = top + height;
		for (int y = top; y < bottom; y++)
		{
			int x = left;
			int right = left + width;
			// Handles two pixels per byte while at least two columns remain.
			while (x < right - 1)
			{
				byte b = data[offset++];
				byte high = (byte)((15 - ((b & 0xF0) >> 4)) * 17);
				gray.__n0ada667b12a834e27ca763d2(high);
				pixel.__nb3ff8b08f2e2f57417001740(gray);
				pixels[x++, y] = pixel;
				byte low = (byte)((15 - (b & 0xF)) * 17);
				gray.__n0ada667b12a834e27ca763d2(low);
				pixel.__nb3ff8b08f2e2f57417001740(gray);
				pixels[x++, y] = pixel;
			}
			// An odd width uses only the high nibble of one more byte. The whole byte is consumed,
			// so each row starts on a byte boundary.
			if (hasOddPixel)
			{
				byte b2 = data[offset++];
				byte last = (byte)((15 - ((b2 & 0xF0) >> 4)) * 17);
				gray.__n0ada667b12a834e27ca763d2(last);
				pixel.__nb3ff8b08f2e2f57417001740(gray);
				pixels[left + width - 1, y] = pixel;
			}
		}
	}
}
