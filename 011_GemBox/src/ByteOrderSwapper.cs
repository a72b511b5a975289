/*
 * Copies a byte buffer into another in whole 4-byte words: an unrolled loop moves four words per
 * pass, and a tail loop copies the remaining words one at a time. GetBlockSize returns a shuffle
 * control built from lane order 3, 2, 1, 0.
 */
using System;
using System.Runtime.CompilerServices;

internal unsafe readonly struct ByteOrderSwapper : IShuffle4, IBlockCipher
{
	#region Methods

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public byte GetBlockSize() => ByteOps.Shuffle.GetControl(3, 2, 1, 0);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Transform(ReadOnlySpan<byte> source, Span<byte> dest)
	{
		fixed (byte* sourcePointer = source)
		fixed (byte* destPointer = dest)
		{
			var sourcePtr = (uint*)sourcePointer;
			var destPtr = (UInt8x4*)destPointer;

			// Only whole words are counted, so for a 10-byte source 2 words are copied and the
			// last 2 bytes are left untouched. dest must hold at least that many words.
			var length = source.Length / sizeof(uint);
			// The unrolled loop needs length minus padding to be a multiple of four, or its last
			// pass would read past end1.
			var padding = AlphaPremultiplier.GetRemainder(length);

			var end1 = sourcePtr + length - padding;
			var end = sourcePtr + length;

			while (sourcePtr < end1)
			{
				destPtr[0] = *(UInt8x4*)(sourcePtr + 0);
				destPtr[1] = *(UInt8x4*)(sourcePtr + 1);
				destPtr[2] = *(UInt8x4*)(sourcePtr + 2);
				destPtr[3] = *(UInt8x4*)(sourcePtr + 3);
				sourcePtr += 4;
				destPtr += 4;
			}

			while (sourcePtr < end)
			{
				destPtr[0] = *(UInt8x4*)sourcePtr;
				sourcePtr += 1;
				destPtr += 1;
			}
		}
	}

	#endregion
}
