/*
 * Copies a rectangular block of pixels out of a row-major source image into a destination where
 * the block's rows sit back to back. The block is given by a BlockLayout's Left, Top, Width and
 * Height, and each source row is rowSize pixels wide. Unpack picks a routine by bit depth: 1, 2
 * and 4 bits use cursors over packed bytes, and any other depth is copied as whole bytes per
 * pixel. For packed depths each destination row starts on a fresh byte, so its stride is the byte
 * count of Width pixels rather than of rowSize. PadBlock separately surrounds a 4-byte-per-pixel
 * block with zero-filled borders.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

internal static class BitUnpacker2
{
	public static void Unpack(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int rowSize, BlockLayout symbol, int bitsPerPixel)
	{
		switch (bitsPerPixel)
		{
			case 1:
				ArrangeDataWithDepth1(source, sourceIndex, destination, destinationIndex, rowSize, symbol);
				return;
			case 2:
				ArrangeDataWithDepth2(source, sourceIndex, destination, destinationIndex, rowSize, symbol);
				return;
			case 4:
				ArrangeDataWithDepth4(source, sourceIndex, destination, destinationIndex, rowSize, symbol);
				return;
			default:
				// Any other depth is treated as whole bytes per pixel, so 24 gives 3 and 32 gives
				// 4; the integer division truncates.
				ArrangeDataWithDepth8(source, sourceIndex, destination, destinationIndex, rowSize, symbol, bitsPerPixel / 8);
				return;
		}
	}

	private static void ArrangeDataWithDepth1(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int rowSize, BlockLayout symbol)
	{
		// The source stride is the byte count of a full rowSize row and the destination stride is
		// that of one block row; the start index then skips Top source rows.
		int num = ImageMath.GetByteCount(1, rowSize);
		int num2 = ImageMath.GetByteCount(1, symbol.Width);
		sourceIndex += symbol.Top * num;
		int firstBit;
		int num8 = PixelConverter.ComputeBitOffset(1, symbol.Left, out firstBit);
		// A firstBit of 7 means the block's first pixel is the first in its source byte, so whole
		// bytes can be copied directly.
		if (firstBit == 7)
		{
			int lastBit;
			int num9 = PixelConverter.ComputeBitOffset(1, symbol.Left + symbol.Width - 1, out lastBit);
			// A lastBit of 0 means the last pixel also ends its byte, so each row is exactly the
			// byte range num8..num9 inclusive.
			if (lastBit == 0)
			{
				for (int i = 0; i < symbol.Height; i++)
				{
					int x = num8;
					int x2 = destinationIndex;
					while (x <= num9)
					{
						destination[x2] = source[sourceIndex + x];
						x++;
						x2++;
					}
					sourceIndex += num;
					destinationIndex += num2;
				}
				return;
			}
			// Otherwise the bytes before num9 are copied whole, and the trailing partial byte is
			// moved pixel by pixel into the last destination byte. x3 counts from 7 down to
			// lastBit, so a lastBit of 5 moves three pixels.
			for (int j = 0; j < symbol.Height; j++)
			{
				int x = num8;
				int x2 = destinationIndex;
				while (x < num9)
				{
					destination[x2] = source[sourceIndex + x];
					x++;
					x2++;
				}
				BitCursor reader = new BitCursor(source, sourceIndex + num9, 7);
				BitCursor writer = new BitCursor(destination, destinationIndex + num2 - 1, 7);
				int x3 = 7;
				while (x3 >= lastBit)
				{
					writer.Bit = reader.Bit;
					x3--;
					reader.AdvanceBit();
					writer.AdvanceBit();
				}
				writer.PadBits(0);
				sourceIndex += num;
				destinationIndex += num2;
			}
			return;
		}
		// With an unaligned start, every pixel is read one at a time from firstBit and written
		// from position 7 of a fresh destination byte, Width pixels per row.
		for (int k = 0; k < symbol.Height; k++)
		{
			BitCursor reader = new BitCursor(source, sourceIndex + num8, firstBit);
			BitCursor writer = new BitCursor(destination, destinationIndex, 7);
			int count = 0;
			while (count < symbol.Width)
			{
				writer.Bit = reader.Bit;
				count++;
				reader.AdvanceBit();
				writer.AdvanceBit();
			}
			writer.PadBits(0);
			sourceIndex += num;
			destinationIndex += num2;
		}
	}

	private static void ArrangeDataWithDepth2(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int rowSize, BlockLayout symbol)
	{
		int num = ImageMath.GetByteCount(2, rowSize);
		int num2 = ImageMath.GetByteCount(2, symbol.Width);
		sourceIndex += symbol.Top * num;
		int firstBit;
		int num8 = PixelConverter.ComputeBitOffset(2, symbol.Left, out firstBit);
		// This is the same scheme with 2-bit pixels, where position 6 is the first pixel of a
		// byte.
		if (firstBit == 6)
		{
			int lastBit;
			int num9 = PixelConverter.ComputeBitOffset(2, symbol.Left + symbol.Width - 1, out lastBit);
			if (lastBit == 0)
			{
				for (int i = 0; i < symbol.Height; i++)
				{
					int x = num8;
					int x2 = destinationIndex;
					while (x <= num9)
					{
						destination[x2] = source[sourceIndex + x];
						x++;
						x2++;
					}
					sourceIndex += num;
					destinationIndex += num2;
				}
				return;
			}
			for (int j = 0; j < symbol.Height; j++)
			{
				int x = num8;
				int x2 = destinationIndex;
				while (x < num9)
				{
					destination[x2] = source[sourceIndex + x];
					x++;
					x2++;
				}
				PackedBitCursor reader = new PackedBitCursor(source, sourceIndex + num9, 6);
				PackedBitCursor writer = new PackedBitCursor(destination, destinationIndex + num2 - 1, 6);
				// x3 steps 6, 4, 2 and stops below lastBit, so a lastBit of 2 moves three pixels.
				int x3 = 6;
				while (x3 >= lastBit)
				{
					writer.Bit = reader.Bit;
					x3 -= 2;
					reader.AdvanceBit();
					writer.AdvanceBit();
				}
				writer.PadBits(0);
				sourceIndex += num;
				destinationIndex += num2;
			}
			return;
		}
		for (int k = 0; k < symbol.Height; k++)
		{
			PackedBitCursor reader = new PackedBitCursor(source, sourceIndex + num8, firstBit);
			PackedBitCursor writer = new PackedBitCursor(destination, destinationIndex, 6);
			int count = 0;
			while (count < symbol.Width)
			{
				writer.Bit = reader.Bit;
				count++;
				reader.AdvanceBit();
				writer.AdvanceBit();
			}
			writer.PadBits(0);
			sourceIndex += num;
			destinationIndex += num2;
		}
	}

	private static void ArrangeDataWithDepth4(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int rowSize, BlockLayout symbol)
	{
		int num = ImageMath.GetByteCount(4, rowSize);
		int num2 = ImageMath.GetByteCount(4, symbol.Width);
		sourceIndex += symbol.Top * num;
		int firstBit;
		int num8 = PixelConverter.ComputeBitOffset(4, symbol.Left, out firstBit);
		// For 4-bit pixels, position 4 is the first pixel of a byte.
		if (firstBit == 4)
		{
			int lastBit;
			int num9 = PixelConverter.ComputeBitOffset(4, symbol.Left + symbol.Width - 1, out lastBit);
			if (lastBit == 0)
			{
				for (int i = 0; i < symbol.Height; i++)
				{
					int x = num8;
					int x2 = destinationIndex;
					while (x <= num9)
					{
						destination[x2] = source[sourceIndex + x];
						x++;
						x2++;
					}
					sourceIndex += num;
					destinationIndex += num2;
				}
				return;
			}
			for (int j = 0; j < symbol.Height; j++)
			{
				int x = num8;
				int x2 = destinationIndex;
				while (x < num9)
				{
					destination[x2] = source[sourceIndex + x];
					x++;
					x2++;
				}
				FourBitCursor reader = new FourBitCursor(source, sourceIndex + num9, 4);
				FourBitCursor writer = new FourBitCursor(destination, destinationIndex + num2 - 1, 4);
				// On this path lastBit is never 0, so it can only be 4 and exactly one pixel is
				// moved.
				int x3 = 4;
				while (x3 >= lastBit)
				{
					writer.Bit = reader.Bit;
					x3 -= 4;
					reader.AdvanceBit();
					writer.AdvanceBit();
				}
				writer.PadBits(0);
				sourceIndex += num;
				destinationIndex += num2;
			}
			return;
		}
		for (int k = 0; k < symbol.Height; k++)
		{
			FourBitCursor reader = new FourBitCursor(source, sourceIndex + num8, firstBit);
			FourBitCursor writer = new FourBitCursor(destination, destinationIndex, 4);
			int count = 0;
			while (count < symbol.Width)
			{
				writer.Bit = reader.Bit;
				count++;
				reader.AdvanceBit();
				writer.AdvanceBit();
			}
			writer.PadBits(0);
			sourceIndex += num;
			destinationIndex += num2;
		}
	}

	private static void ArrangeDataWithDepth8(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int rowSize, BlockLayout symbol, int bytesPerPixel)
	{
		// Strides and offsets here are plain byte counts. For example, 3 bytes per pixel with Left
		// 2 and Width 4 gives first 6, last 17 and 12 bytes copied per row.
		int num = bytesPerPixel * rowSize;
		int num2 = bytesPerPixel * symbol.Width;
		sourceIndex += symbol.Top * num;
		int first = bytesPerPixel * symbol.Left;
		int last = bytesPerPixel * (symbol.Left + symbol.Width) - 1;
		for (int i = 0; i < symbol.Height; i++)
		{
			int num4 = first;
			int num5 = destinationIndex;
			while (num4 <= last)
			{
				destination[num5] = source[sourceIndex + num4];
				num4++;
				num5++;
			}
			sourceIndex += num;
			destinationIndex += num2;
		}
	}

	/// <summary>
	/// Writes padTop + height + padBottom rows of 4 * paddedWidth bytes each, so the destination
	/// must hold that many bytes from destinationIndex. Source rows are read back to back at 4 *
	/// width bytes each.
	/// </summary>
	public static void PadBlock(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int width, int height, int padTop, int padLeft, int padRight, int padBottom)
	{
		int paddedWidth = padLeft + width + padRight;
		// The top border is padTop full padded rows of zeros.
		int i = destinationIndex + 4 * paddedWidth * padTop;
		while (destinationIndex < i)
		{
			destination[destinationIndex] = 0;
			destinationIndex++;
		}
		int num = 4 * padLeft;
		int num2 = 4 * padRight;
		int num3 = 4 * width;
		// For example, width 3, padLeft 1 and padRight 2 write 4 zero bytes, 12 copied bytes and 8
		// zero bytes, giving 24 bytes per row.
		for (int j = 0; j < height; j++)
		{
			for (int k = 0; k < num; k++)
			{
				destination[destinationIndex + k] = 0;
			}
			destinationIndex += num;
			for (int l = 0; l < num3; l++)
			{
				destination[destinationIndex + l] = source[sourceIndex + l];
			}
			sourceIndex += num3;
			destinationIndex += num3;
			for (int m = 0; m < num2; m++)
			{
				destination[destinationIndex + m] = 0;
			}
			destinationIndex += num2;
		}
		// The bottom border continues from wherever the last block row ended.
		i = destinationIndex + 4 * paddedWidth * padBottom;
		while (destinationIndex < i)
		{
			destination[destinationIndex] = 0;
			destinationIndex++;
		}
	}
}
