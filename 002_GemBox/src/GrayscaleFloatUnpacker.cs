/*
 * Unpacks 32-bit float grayscale samples into a rectangle of the pixel buffer. Samples are read in
 * order, 4 bytes per pixel, row by row. Each value is inverted as 1 − v and written as an opaque
 * gray pixel. When reverseBytes is set, the byte order of each sample is flipped before it is
 * converted.
 */
using System;
using System.Numerics;

internal sealed class GrayscaleFloatUnpacker<TPixel> : PixelReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	private readonly bool reverseBytes;

	public GrayscaleFloatUnpacker(bool reverseBytes)
	{
		this.reverseBytes = reverseBytes;
	}

	public override void Unpack(ReadOnlySpan<byte> data, ImageBuffer<TPixel> buffer, int left, int top, int width, int height)
	{
		TPixel pixel = default;
		pixel.FromVector4(ColorSpaceSettings.GetDefaultVector());
		byte[] bytes = new byte[4];
		int offset = 0;

		for (int y = top; y < top + height; y++)
		{
			Span<TPixel> row = buffer.GetRowSpan(y).Slice(left, width);
			if (reverseBytes)
			{
				for (int x = 0; x < row.Length; x++)
				{
					data.Slice(offset, 4).CopyTo(bytes);
					// The four bytes are reversed so that data stored with the opposite byte order
					// from BitConverter's is read correctly.
					Array.Reverse(bytes);
					// A sample of 0.25 produces gray 0.75, and 0 produces white.
					float value = 1f - BitConverter.ToSingle(bytes, 0);
					offset += 4;
					pixel.FromVector4(new Vector4(value, value, value, 1f));
					row[x] = pixel;
				}
			}
			else
			{
				for (int x = 0; x < row.Length; x++)
				{
					data.Slice(offset, 4).CopyTo(bytes);
					float value = 1f - BitConverter.ToSingle(bytes, 0);
					offset += 4;
					pixel.FromVector4(new Vector4(value, value, value, 1f));
					row[x] = pixel;
				}
			}
		}
	}
}
