/*
 * Computes Adler-32 checksums: Compute seeds the running value with 1, and Update unpacks it into
 * two 16-bit sums, runs the bytes through Accumulate and packs the sums back together.
 */
using System;
using System.Runtime.CompilerServices;

internal static partial class Adler32
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static uint Compute(ReadOnlySpan<byte> data)
	{
		return Update(1u, data);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static uint Update(uint adler, ReadOnlySpan<byte> data)
	{
		if (data.IsEmpty)
		{
			return adler;
		}
		// Sum A is the low half and sum B the high half, so the seed 1 unpacks to A = 1 and B = 0;
		// empty input returns the value unchanged.
		uint sumA = adler & 0xFFFFu;
		uint sumB = (adler >> 16) & 0xFFFFu;
		UpdateSums(ref sumA, ref sumB, data);
		return sumA | (sumB << 16);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void UpdateSums(ref uint a, ref uint b, ReadOnlySpan<byte> data)
	{
		Accumulate(ref a, ref b, data);
	}
}
