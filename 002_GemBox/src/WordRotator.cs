/*
 * Rotates each 32-bit word of the source by 8 bits into the destination, and GetShuffleControl
 * supplies a shuffle mask built from the order 0, 3, 2, 1.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct WordRotator : ISimdOperation, IPixelOrdered
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public byte GetShuffleControl()
	{
		return Hashing.ShuffleMask.Create(0, 3, 2, 1);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Transform(ReadOnlySpan<byte> source, Span<byte> destination)
	{
		ref uint sourceBase = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(source));
		ref uint destinationBase = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(destination));

		// Only whole words are handled: a 10-byte source gives 2 words, and bytes 8 and 9 of the
		// destination are left unchanged.
		for (int count = source.Length / 4, i = 0; i < count; i++)
		{
			uint value = Unsafe.Add(ref sourceBase, i);
			Unsafe.Add(ref destinationBase, i) = AbsDifferenceSums.Rotate(value, 8);
		}
	}
}
