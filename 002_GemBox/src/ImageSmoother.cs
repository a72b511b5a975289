/*
 * Reduces noise in 32-bit pixels by rounding each 8-bit channel to fewer bits, except where a
 * pixel is close to its four neighbours. One pass reads the pitched source into packed dest, then
 * later passes run in place on dest with the bit count lowered by one down to 1.
 */
using System;

internal static class ImageSmoother
{
	/// <summary>
	/// Removes noise by decreasing number of bits per color component.
	/// </summary>
	public static void Smooth(int width, int height,
		int bitsPerColorComponentReduction, Span<uint> srcDest,
		Span<uint> dest, int pitchInPixels)
	{
		var temp = new uint[width * 3];
		var smootheriation = MathHelper.bfkk(bitsPerColorComponentReduction);

		// Images under 64 pixels in both dimensions, or under three rows, are only copied row by
		// row without the pitch.
		if ((width < 64 && height < 64) || height < 3)
		{
			for (var y = 0; y < height; y++)
				srcDest.Slice(y * pitchInPixels, width).
					CopyTo(dest.Slice(y * width, width));

			return;
		}

		SmoothPass(width, height, srcDest, pitchInPixels, smootheriation, temp, dest);

		for (var i = smootheriation - 1; i != 0; i--)
			SmoothPass(width, height, dest, width, i, temp, dest);
	}

	private static void SmoothPass(int width, int height, Span<uint> src,
		int stride, int bitsPerColorComponentReduction, Span<uint> temp,
		Span<uint> dest)
	{
		var mask = 1 << bitsPerColorComponentReduction;
		var bufstore = temp;
		var buf0 = temp.Slice(width, width);
		var buf1 = temp.Slice(width * 2, width);
		// Rotating buffers hold the rows above, current and below as copies, which lets dest be
		// the same span as src.
		var t = src[..width];
		t.CopyTo(buf0);
		t = src.Slice(stride, width);
		t.CopyTo(buf1);

		var offset = 0;
		var offset2 = 0;
		for (var y = 0; y < height; y++)
		{
			// Edge rows, and the first and last pixel of other rows, are copied unchanged.
			if (y == 0 || y == height - 1)
			{
				t = src.Slice(offset, width);
				t.CopyTo(dest.Slice(offset2, width));
			}
			else
			{
				t = src.Slice(offset + stride, width);
				t.CopyTo(buf1);
				dest[offset2] = src[offset];
				dest[offset2 + width - 1] = src[offset + width - 1];

				for (var x = 1; x < width - 1; x++)
				{
					if (IsFlat(bufstore, buf0, buf1, x, mask))
						dest[offset2 + x] = buf0[x];
					else
						dest[offset2 + x] =
							QuantizePixel(buf0[x],
								bitsPerColorComponentReduction);
				}
			}

			var t1 = bufstore;
			bufstore = buf0;
			buf0 = buf1;
			buf1 = t1;

			offset += stride;
			offset2 += width;
		}
	}

	private static uint QuantizePixel(uint pixel, int prec)
	{
		return (QuantizeComponent(pixel >> 24, prec) << 24)
			   | (QuantizeComponent((pixel >> 16) & 0xff, prec) << 16)
			   | (QuantizeComponent((pixel >> 8) & 0xff, prec) << 8)
			   | QuantizeComponent(pixel & 0xff, prec);
	}

	private static uint QuantizeComponent(uint color, int prec)
	{
		// With prec 2, 13 becomes 13+1+1=15, masked to 12; 254 would exceed 255 and is clamped.
		var mask = (1u << prec) - 1;
		var c = color + (mask >> 1) + ((color >> prec) & 1);

		if (c > 0xff)
			return 0xff;

		return c & ~mask;
	}

	private static bool IsFlat(Span<uint> bufstore, Span<uint> buf0,
		Span<uint> buf1, int x, int ithreshold)
	{
		return IsSimilar(buf0[x], buf0[x - 1],
				   ithreshold) &&
			IsSimilar(buf0[x], buf0[x + 1], ithreshold) &&
			IsSimilar(buf0[x], bufstore[x], ithreshold) &&
			IsSimilar(buf0[x], buf1[x], ithreshold);
	}

	private static bool IsSimilar(uint pixel1, uint pixel2, int threshold)
	{
		for (var i = 0; i < 4; i++)
		{
			var diff = (int)((pixel1 >> (i * 8)) & 0xff)
					   - (int)((pixel2 >> (i * 8)) & 0xff);
			// Every channel difference must be strictly below the threshold.
			if (diff >= threshold || diff <= -threshold)
				return false;
		}

		return true;
	}
}
