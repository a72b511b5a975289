/*
 * Expands pixels stored as 4-bit red, green and blue nibbles, two pixels per three bytes, into a
 * rectangle of a pixel buffer, converting each one through a Bgra4444 value with full alpha.
 */
using System;

internal sealed class FourBitUnpacker<TPixel> : PixelReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
	public FourBitUnpacker() {
	}
	public override void Unpack4Bit(ReadOnlySpan<byte> data, ImageBuffer<TPixel> pixels, int left, int top, int width, int height) {
		int offset, x, y;
		byte red, green, blue;
		TPixel pixel = default;
		offset = 0;
		for (y = top; y < top + height; y++) {
			Span<TPixel> row = pixels.GetRow(y);
			PackedBgra4444 packed = default;
			// Byte 0 holds red and green of the first pixel, byte 1 holds its blue and the second
			// pixel's red, and byte 2 holds the second pixel's green and blue.
			for (x = left; x < left + width; x += 2) {
				red = (byte)((data[offset] & 0xF0) >> 4);
				green = (byte)(data[offset] & 0x0F);
				offset++;
				blue = (byte)((data[offset] & 0xF0) >> 4);
				packed.SetPackedValue(Pack(blue, green, red));
				pixel.FromVector4(packed.ToVector4());
				row[x] = pixel;
				// The second pixel is written only while x + 1 is inside the region. Otherwise the
				// half-used byte is skipped and the row ends.
				if (x + 1 < left + width) {
					red = (byte)(data[offset] & 0x0F);
					offset++;
					green = (byte)((data[offset] & 0xF0) >> 4);
					blue = (byte)(data[offset] & 0x0F);
					offset++;
					packed.SetPackedValue(Pack(blue, green, red));
					pixel.FromVector4(packed.ToVector4());
					row[x + 1] = pixel;
				} else {
					offset++;
					break;
				}
			}
		}
	}
	static ushort Pack(byte blue, byte green, byte red) {
		// Example: blue 0x3, green 0x5 and red 0xA give 0xFA53, and the top nibble 0xF is the
		// alpha.
		return (ushort)(blue | green << 4 | red << 8 | 0xF << 12);
	}
}
