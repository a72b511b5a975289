/*
 * Rewrites each 4-byte group of a source span into a destination span. Bits under mask 0x00FF00FF
 * are kept, and bits under 0xFF00FF00 are passed through AbsDifferenceSums.Rotate with 16 before
 * the two parts are added.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct BytePairSwapper : ISimdOperation, IPixelOrdered
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public byte PixelOrder()
	{
		return Hashing.Order.Pack(1, 2, 3, 0);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Swap(ReadOnlySpan<byte> source, Span<byte> destination)
	{
		ref uint sourceStart = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(source));
		ref uint destinationStart = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(destination));

		// Only whole 4-byte groups are processed, and 1 to 3 trailing bytes are skipped. The refs
		// have no bounds checks, so destination must hold at least count * 4 bytes.
		int count = source.Length / 4;
		for (int i = 0; i < count; i++)
		{
			uint pixel = Unsafe.Add(ref sourceStart, i);
			uint kept = pixel & 0x00FF00FFu;
			uint swapped = AbsDifferenceSums.Rotate(pixel & 0xFF00FF00u, 16);
			Unsafe.Add(ref destinationStart, i) = kept + swapped;
		}
	}
}
