/*
 * Writes a zero byte, then as much of source as fits after it.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ZeroPrefixCopier
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void CopyWithZeroPrefix(ReadOnlySpan<byte> source, Span<byte> destination)
	{
		// An empty destination throws here. A short one truncates: 4 source bytes into a 3-byte
		// destination give [0, s0, s1].
		destination[0] = 0;
		destination = destination.Slice(1);
		source.Slice(0, Math.Min(source.Length, destination.Length)).CopyTo(destination);
	}
}
