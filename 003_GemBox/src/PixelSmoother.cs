/*
 * Quantizes 32-bit pixels one 8-bit channel at a time while leaving flat regions untouched.
 * SmoothImage copies small images unchanged. Otherwise it runs a first pass from the strided
 * source into the packed destination, then further passes in place on the destination with the
 * shift counting down to 1. Each pass keeps three rows in a rotating buffer and copies the border
 * rows and columns. It rounds an inner pixel to a multiple of 2^shift only when some neighbour
 * differs from it by at least 2^shift in a channel.
 */
using System;
using System.Runtime.Versioning;

#nullable enable

internal static class PixelSmoother
{
	public static void SmoothImage(int width, int height, int level, Span<uint> source, Span<uint> destination, int stride)
	{
		int row;
		int pass;
		uint[] buffer = new uint[width * 3];
		int passCount = MathUtil.cljy(level);
		// Images under 64 pixels in both dimensions, or shorter than 3 rows, are only repacked row
		// by row from stride to width.
		if ((width < 64 && height < 64) || height < 3)
		{
			for (row = 0; row < height; row++)
			{
				source.Slice(row * stride, width).CopyTo(destination.Slice(row * width, width));
			}
			return;
		}
		SmoothPass(width, height, source, stride, passCount, buffer, destination);
		for (pass = passCount - 1; pass != 0; pass--)
		{
			// Later passes read and write destination. This works because every neighbour comes
			// from the row buffers, and each buffer row is filled before the matching destination
			// row is overwritten.
			SmoothPass(width, height, destination, width, pass, buffer, destination);
		}
	}

	private static void SmoothPass(int width, int height, Span<uint> source, int stride, int shift, Span<uint> buffer, Span<uint> destination)
	{
		int column;
		Span<uint> previous = buffer;
		Span<uint> current = buffer.Slice(width, width);
		Span<uint> next = buffer.Slice(width * 2, width);
		Span<uint> sourceRow = source.Slice(0, width);
		sourceRow.CopyTo(current);
		sourceRow = source.Slice(stride, width);
		sourceRow.CopyTo(next);
		int sourceOffset = 0;
		int destinationOffset = 0;
		for (int y = 0; y < height; y++)
		{
			if (y == 0 || y == height - 1)
			{
				sourceRow = source.Slice(sourceOffset, width);
				sourceRow.CopyTo(destination.Slice(destinationOffset, width));
			}
			else
			{
				sourceRow = source.Slice(sourceOffset + stride, width);
				sourceRow.CopyTo(next);
				destination[destinationOffset] = source[sourceOffset];
				destination[destinationOffset + width - 1] = source[sourceOffset + width - 1];
				for (column = 1; column < width - 1; column++)
				{
					if (IsFlatNeighborhood(previous, current, next, column, 1 << shift))
					{
						destination[destinationOffset + column] = current[column];
					}
					else
					{
						destination[destinationOffset + column] = RoundPixel(current[column], shift);
					}
				}
			}
			Span<uint> temp = previous;
			previous = current;
			current = next;
			next = temp;
			sourceOffset += stride;
			destinationOffset += width;
		}
	}

	private static uint RoundPixel(uint pixel, int shift)
	{
		return ((RoundChannel((pixel >> 24) & 0xFF, shift) << 24) | (RoundChannel((pixel >> 16) & 0xFF, shift) << 16) | (RoundChannel((pixel >> 8) & 0xFF, shift) << 8) | RoundChannel(pixel & 0xFF, shift));
	}

	/// <summary>
	/// Adds half the step plus the bit at position shift, clears the low bits and caps the result
	/// at 255. With shift 2, 13 becomes 12, 14 becomes 16 and 10 becomes 8.
	/// </summary>
	private static uint RoundChannel(uint value, int shift)
	{
		uint mask = (uint)((1 << shift) - 1);
		uint rounded = value + (mask >> 1) + ((value >> shift) & 1);
		if (rounded > 255)
		{
			return 255u;
		}
		return rounded & ~mask;
	}

	private static bool IsFlatNeighborhood(Span<uint> previous, Span<uint> current, Span<uint> next, int index, int threshold)
	{
		if (IsSimilar(current[index], current[index - 1], threshold) && IsSimilar(current[index], current[index + 1], threshold) && IsSimilar(current[index], previous[index], threshold))
		{
			return IsSimilar(current[index], next[index], threshold);
		}
		return false;
	}

	/// <summary>
	/// Two pixels are similar only when each of the four bytes differs by strictly less than the
	/// threshold in magnitude.
	/// </summary>
	private static bool IsSimilar(uint first, uint second, int threshold)
	{
		for (int i = 0; i < 4; i++)
		{
			int difference = (((int)(first >> i * 8) & 0xFF) - ((int)(second >> i * 8) & 0xFF));
			if (difference >= threshold || difference <= -threshold)
			{
				return false;
			}
		}
		return true;
	}
}
