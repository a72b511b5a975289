/*
 * Byte swizzle over 3-byte groups, with a key computed once by SwizzleHelper.chj.zds from the
 * three offsets. Permute writes the blue-offset byte first, then green, then red. With offsets
 * r=0, g=1, b=2, each group's first and third bytes swap. The source length should be a multiple
 * of 3, each offset must be below 3, and the destination must be at least as long as the source;
 * otherwise indexing throws.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct RgbPermutation : IChannelSource, IBlockTransform
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly byte redOffset;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly byte greenOffset;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly byte blueOffset;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly byte key;

	public RgbPermutation(byte r, byte g, byte b)
	{
		redOffset = r;
		greenOffset = g;
		blueOffset = b;

		key = SwizzleHelper.chj.zds(3, r, g, b);
	}

	public byte Key => key;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Permute(ReadOnlySpan<byte> a, Span<byte> b)
	{
		var r = redOffset;
		var g = greenOffset;
		var b1 = blueOffset;

		for (var startSourceIndex = 0; startSourceIndex < a.Length; startSourceIndex += 3)
		{
			b[startSourceIndex] = a[b1 + startSourceIndex];
			b[startSourceIndex + 1] = a[g + startSourceIndex];
			b[startSourceIndex + 2] = a[r + startSourceIndex];
		}
	}
}
