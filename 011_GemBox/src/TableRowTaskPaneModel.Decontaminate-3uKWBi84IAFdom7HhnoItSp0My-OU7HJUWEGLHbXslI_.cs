/*
 * Turns a run of 4-byte float mask values into opaque grey pixels, one value per pixel, read row
 * by row from offset 0 into the width-by-height area at x, y, and inverts each value.
 */
using System;
using System.Numerics;

internal sealed class FloatRowReader<TSourcePixel> : ElementReader<TSourcePixel>
	where TSourcePixel : unmanaged, IPixel<TSourcePixel>
{
	private readonly bool isReversed;

	public FloatRowReader(bool isReversed)
	{
		this.isReversed = isReversed;
	}

	public override void DecodeMask(ReadOnlySpan<byte> sourceMask, ImageBuffer<TSourcePixel> image, int x, int y,
		int width, int height)
	{
		var currentPixel = new TSourcePixel();
		currentPixel.FromVector4(ColorFactory.OpaqueBlack());

		// One 4-byte buffer is reused for every value, so BitConverter can read it.
		var maskPixelArray = new byte[4];
		int sourceMaskOffset = 0;

		for (int imageRow = y; imageRow < (y + height); imageRow++)
		{
			Span<TSourcePixel> imageRowSpan = image.GetPixelRowSpan(imageRow).Slice(x, width);

			if (this.isReversed)
			{
				for (int imageColumn = 0; imageColumn < imageRowSpan.Length; imageColumn++)
				{
					sourceMask.Slice(sourceMaskOffset, 4).CopyTo(maskPixelArray);
					// Flips the byte order before BitConverter reads it in the machine's order;
					// the other branch reads the bytes as they are.
					Array.Reverse(maskPixelArray);
					// The value is inverted: a stored 0.25 gives grey 0.75 in R, G and B, and
					// alpha is always 1.
					float maskValue = 1.0f - BitConverter.ToSingle(maskPixelArray, 0);
					sourceMaskOffset += 4;

					currentPixel.FromVector4(new Vector4(maskValue, maskValue, maskValue, 1f));
					imageRowSpan[imageColumn] = currentPixel;
				}
			}
			else
			{
				for (int i = 0; i < imageRowSpan.Length; i++)
				{
					sourceMask.Slice(sourceMaskOffset, 4).CopyTo(maskPixelArray);
					float maskValue = 1.0f - BitConverter.ToSingle(maskPixelArray, 0);
					sourceMaskOffset += 4;

					currentPixel.FromVector4(new Vector4(maskValue, maskValue, maskValue, 1f));
					imageRowSpan[i] = currentPixel;
				}
			}
		}
	}
}
