/*
 * Rearranges grids of fixed-size byte blocks stored row by row, each block blockSize bytes wide.
 * Two methods mirror a grid in place, and two copy it into another buffer turned a quarter, with
 * the target rows height blocks wide. SwapBlocks applies both mirrors, which gives a half turn.
 * The CopyAndSwap methods mirror the target after the quarter-turn copy.
 */
#pragma warning disable 612, 618
internal static class ArrayBlockSwapper
{
	/// <summary>
	/// Reverses the block order within each row. With width 5, blocks 0↔4 and 1↔3 swap and block 2
	/// stays. offsetStep skips the unswapped rest of the row, and mirrorStep moves mirror to the
	/// last block of the next row.
	/// </summary>
	public static void SwapBlocksForward(byte[] buffer, int offset, int width, int height, int blockSize)
	{
		int mirror = offset + (width - 1) * blockSize;
		int half = width / 2;
		int offsetStep = (half + width % 2) * blockSize;
		int mirrorStep = (half + width) * blockSize;
		int mirrorBack = -2 * blockSize;
		for (int row = 0; row < height; row++)
		{
			for (int column = 0; column < half; column++)
			{
				for (int index = 0; index < blockSize; index++, offset++, mirror++)
					Swap(ref buffer[offset], ref buffer[mirror]);
				mirror += mirrorBack;
			}
			offset += offsetStep;
			mirror += mirrorStep;
		}
	}
	/// <summary>
	/// Reverses the row order. With height 3, rows 0 and 2 swap and row 1 stays. mirror steps back
	/// two rows because the inner loop carried it one row forward.
	/// </summary>
	public static void SwapBlocksBackward(byte[] buffer, int offset, int width, int height, int blockSize)
	{
		int mirror = offset + width * (height - 1) * blockSize;
		int half = height / 2;
		int mirrorBack = -2 * width * blockSize;
		for (int row = 0; row < half; row++)
		{
			for (int column = 0; column < width; column++)
			{
				for (int index = 0; index < blockSize; index++, offset++, mirror++)
					Swap(ref buffer[offset], ref buffer[mirror]);
			}
			mirror += mirrorBack;
		}
	}
	public static void SwapBlocks(byte[] buffer, int offset, int width, int height, int blockSize)
	{
		SwapBlocksForward(buffer, offset, width, height, blockSize);
		SwapBlocksBackward(buffer, offset, width, height, blockSize);
	}
	/// <summary>
	/// Source block (r, c) lands at target row c, column height-1-r. Example with width 2, height 3
	/// and blockSize 1: step is 2, so row 0 writes indexes 2 and 5 and row 2 writes 0 and 3.
	/// </summary>
	public static void CopyBlocksReversed(byte[] source, int sourceOffset, byte[] target, int targetOffset, int blockSize, int width, int height)
	{
		int start = targetOffset;
		int last = height - 1;
		int step = last * blockSize;
		for (int row = 0; row < height; row++)
		{
			targetOffset = start + (last - row) * blockSize;
			for (int column = 0; column < width; column++)
			{
				for (int index = 0; index < blockSize; index++, sourceOffset++, targetOffset++)
					target[targetOffset] = source[sourceOffset];
				targetOffset += step;
			}
		}
	}
	/// <summary>
	/// Block (r, c) lands at target row width-1-c, column r. Each negative step moves back one
	/// target row.
	/// </summary>
	public static void CopyBlocksRotated(byte[] source, int sourceOffset, byte[] target, int targetOffset, int blockSize, int width, int height)
	{
		int start = targetOffset;
		int lastRow = (width - 1) * height;
		int step = -(height + 1) * blockSize;
		for (int row = 0; row < height; row++)
		{
			targetOffset = start + (lastRow + row) * blockSize;
			for (int column = 0; column < width; column++)
			{
				for (int index = 0; index < blockSize; index++, sourceOffset++, targetOffset++)
					target[targetOffset] = source[sourceOffset];
				targetOffset += step;
			}
		}
	}
	public static void CopyAndSwapForward(byte[] source, int sourceOffset, byte[] target, int targetOffset, int blockSize, int width, int height)
	{
		CopyBlocksReversed(source, sourceOffset, target, targetOffset, blockSize, width, height);
		// The target is height wide and width tall, so the dimensions swap here. Mirroring each
		// target row sends block (r, c) to (c, r).
		SwapBlocksForward(target, targetOffset, height, width, blockSize);
	}
	public static void CopyAndSwapBackward(byte[] source, int sourceOffset, byte[] target, int targetOffset, int blockSize, int width, int height)
	{
		CopyBlocksReversed(source, sourceOffset, target, targetOffset, blockSize, width, height);
		// The row flip sends block (r, c) to target row width-1-c, column height-1-r.
		SwapBlocksBackward(target, targetOffset, height, width, blockSize);
	}
	private static void Swap(ref byte first, ref byte second)
	{
		byte temp = first;
		first = second;
		second = temp;
	}
}
#pragma warning restore 612, 618
