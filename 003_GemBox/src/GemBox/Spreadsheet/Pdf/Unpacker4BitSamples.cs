/*
 * Decodes 12-bit RGB samples: three nibbles per pixel, so two pixels share three bytes. Bytes AB
 * CD EF give pixel 1 with red A, green B and blue C, and pixel 2 with red D, green E and blue F.
 * Each pixel is packed into a 16-bit value and converted to TPixel through fuk.
 */
using System;
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet.Pdf;

internal sealed class Unpacker4BitSamples<TPixel> : PixelReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	public Unpacker4BitSamples()
	{
	}

	public override void Decode(ReadOnlySpan<byte> data, PixelBuffer2<TPixel> pixels, int left, int top, int width, int height)
	{
		TPixel pixel = default(TPixel);
		int offset = 0;
		fuk packed = default(fuk);
		int bottom = top + height;
		for (int y = top; y < bottom; y++)
		{
			// Writes straight into the span for row y instead of indexing the buffer pixel by
			// pixel.
			System.Span<TPixel> row = pixels.cfkg(y);
			int right = left + width;
			for (int x = left; x < right; x += 2)
			{
				byte red = (byte)((data[offset] & 0xF0) >> 4);
				byte green = (byte)(data[offset] & 0xF);
				offset++;
				byte blue = (byte)((data[offset] & 0xF0) >> 4);
				packed.__n0ada667b12a834e27ca763d2(Unpacker4BitSamples<TPixel>.Pack(blue, green, red));
				pixel.__n225793bbf12e567a274006f8(packed.__n1f4dce126e93c458555f33d1());
				row[x] = pixel;
				// With an odd width, the final pixel uses only the high nibble of its second byte.
				// That byte is skipped, so the next row starts on a byte boundary.
				if (x + 1 >= right)
				{
					offset++;
					break;
				}
				red = (byte)(data[offset] & 0xF);
				offset++;
				green = (byte)((data[offset] & 0xF0) >> 4);
				blue = (byte)(data[offset] & 0xF);
				offset++;
				packed.__n0ada667b12a834e27ca763d2(Unpacker4BitSamples<TPixel>.Pack(blue, green, red));
				pixel.__n225793bbf12e567a274006f8(packed.__n1f4dce126e93c458555f33d1());
				row[x + 1] = pixel;
			}
		}
	}

	private static ushort Pack(byte blue, byte green, byte red)
	{
		// Blue goes in bits 0-3, green in bits 4-7 and red in bits 8-11, with the top nibble set
		// to F. Red A, green B and blue C give 0xFABC.
		return (ushort)(blue | (green << 4) | (red << 8) | 0xF000u);
	}
}
