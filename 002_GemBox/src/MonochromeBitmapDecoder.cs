/*
 * Unpacks one bit per pixel into a buffer region, most significant bit first, and writes an off or
 * on palette index for each pixel.
 */
using System;
using System.Linq;

internal sealed class MonochromeBitmapDecoder<T0> : BitmapDecoderBase<T0>
	where T0 : unmanaged, IPixelValue<T0> {
	public override void DecodeBits(ReadOnlySpan<byte> source, PixelBuffer<T0> buffer, int left, int top, int width, int height) {
		int x, bit, y, offset;
		BitColor on, off;
		byte packed;
		int count, value;
		T0 pixel;
		pixel = default(T0);
		offset = 0;
		on = BitColor.On;
		off = BitColor.Off;
		for (y = top; y < top + height; y++) {
			for (x = left; x < left + width; x += 8) {
				packed = source[offset++];
				// Each row starts on a fresh byte, so a width of 10 reads two bytes per row, using
				// 8 bits and then 2.
				for (count = Math.Min(left + width - x, 8), bit = 0; bit < count; bit++) {
					value = packed >> 7 - bit & 1;
					pixel.Fill((PaletteIndex)(value == 0 ? off : on));
					buffer[x + bit, y] = pixel;
				}
			}
		}
	}
}
