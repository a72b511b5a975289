/*
 * Blurs a four-byte-per-pixel buffer in place with a separable, triangle-weighted filter. The
 * horizontal pass reads the source and writes an intermediate buffer. The vertical pass reads that
 * buffer into a result, and the result is then copied back over the source. All four channels are
 * filtered the same way.
 */
using System;

internal sealed class BlurEffect : DecodeHints
{
	private readonly int radius;

	/// <summary>
	/// Rounds radiusEmu / 9525 to the nearest whole pixel and keeps at least 1. For example, 28575
	/// gives 3.0, so the radius is 3. A value of 4000 gives about 0.42, rounds to 0 and is raised
	/// to 1. Negative input is clamped to 0 first and also ends at 1.
	/// </summary>
	public BlurEffect(int radiusEmu)
	{
		double pixels = radiusEmu / 9525.0;
		pixels = Math.Max(0, pixels);
		this.radius = Math.Max(1, (int)(pixels + 0.5d));
	}

	public override DecodeOptions GetPixelFormat()
	{
		return DecodeOptions.Bgra32;
	}

	protected override int GetBitsPerPixel()
	{
		return 32;
	}

	/// <summary>
	/// The source is read from offset in row-major order with no row padding, so it must hold at
	/// least offset + width * height * 4 bytes. The intermediate and result buffers are packed from
	/// index 0.
	/// </summary>
	public override void ApplyBlur(byte[] pixels, int offset, int width, int height)
	{
		int pixelCount = width * height;

		// Apply horizontal pass.
		byte[] intermediate = new byte[pixelCount * 4];
		byte[] result = new byte[pixelCount * 4];

		for (int row = 0; row < height; row++)
		{
			int rowStart = row * width * 4;
			int sourceRowStart = offset + rowStart;

			for (int column = 0; column < width; column++)
			{
				int sourceIndex = sourceRowStart + column * 4;

				double sum0 = 0;
				double sum1 = 0;
				double sum2 = 0;
				double sum3 = 0;

				double weightSum = 0;
				// Taps outside the row are skipped, and weightSum counts only the taps actually
				// used. Edge pixels are therefore averaged over fewer neighbours instead of being
				// darkened by missing ones.
				for (int k = -this.radius; k <= this.radius; k++)
				{
					int x = column + k;
					if (x >= 0 && x < width)
					{
						int index = sourceIndex + k * 4;
						// Weights fall linearly from 1 at the centre: for radius 2 the five taps
						// get 1/3, 2/3, 1, 2/3, 1/3.
						double weight = 1 - ((double)Math.Abs(k) / (this.radius + 1));
						sum0 += pixels[index + 0] * weight;
						sum1 += pixels[index + 1] * weight;
						sum2 += pixels[index + 2] * weight;
						sum3 += pixels[index + 3] * weight;
						weightSum += weight;
					}
				}

				int targetIndex = rowStart + column * 4;
				// Adding 0.5 before the byte cast rounds to the nearest value. A weighted average
				// of bytes stays within 0 to 255, so the cast cannot wrap.
				intermediate[targetIndex + 0] = (byte)((sum0 / weightSum) + 0.5d);
				intermediate[targetIndex + 1] = (byte)((sum1 / weightSum) + 0.5d);
				intermediate[targetIndex + 2] = (byte)((sum2 / weightSum) + 0.5d);
				intermediate[targetIndex + 3] = (byte)((sum3 / weightSum) + 0.5d);
			}
		}

		// Apply vertical pass.
		for (int column = 0; column < width; column++)
		{
			for (int row = 0; row < height; row++)
			{
				double sum0 = 0;
				double sum1 = 0;
				double sum2 = 0;
				double sum3 = 0;

				double weightSum = 0;
				for (int k = -this.radius; k <= this.radius; k++)
				{
					int y = row + k;
					if (y >= 0 && y < height)
					{
						// Vertical taps read the intermediate buffer, which has no offset, so row
						// y starts at y * width * 4.
						int index = (y * width * 4) + (column * 4);
						double weight = 1 - ((double)Math.Abs(k) / (this.radius + 1));
						sum0 += intermediate[index + 0] * weight;
						sum1 += intermediate[index + 1] * weight;
						sum2 += intermediate[index + 2] * weight;
						sum3 += intermediate[index + 3] * weight;
						weightSum += weight;
					}
				}

				int targetIndex = (row * width * 4) + (column * 4);
				result[targetIndex + 0] = (byte)((sum0 / weightSum) + 0.5d);
				result[targetIndex + 1] = (byte)((sum1 / weightSum) + 0.5d);
				result[targetIndex + 2] = (byte)((sum2 / weightSum) + 0.5d);
				result[targetIndex + 3] = (byte)((sum3 / weightSum) + 0.5d);
			}
		}

		// Writes the blurred pixels back at offset, so the caller sees the blur as an in-place
		// update.
		Buffer.BlockCopy(result, 0, pixels, offset, result.Length);
	}
}
