/*
 * Numeric helpers: an in-place add over a float span that uses SIMD vectors when hardware
 * acceleration is available, a floor log2 that smears bits and looks up a 32-entry table, and a
 * float clamp.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Extension methods
internal static class SpanExtensions
{
	/// <summary>
	///     Adds a specific number value to each element of this span and stores the results in it.
	/// </summary>
	public static void AddToAll(this Span<float> values, float amount)
	{
		ref float selfRef = ref MemoryMarshal.GetReference<float>(values);
		ref float tailRef = ref Unsafe.Add(ref selfRef, values.Length);

		if (Vector.IsHardwareAccelerated)
		{
			var coefficient = Vector<float>.Count;
			// Only whole vectors are handled here: with 10 elements and 4 lanes, two vectors cover
			// 8 and the scalar loop adds to the last 2.
			var vectorDiff = values.Length / coefficient;
			ref var rDest = ref Unsafe.As<float, Vector<float>>(ref selfRef);
			ref var rDestEnd = ref Unsafe.Add(ref rDest, vectorDiff);
			var yVec = new Vector<float>(amount);

			while (Unsafe.IsAddressLessThan(ref rDest, ref rDestEnd))
			{
				// Operator
				rDest = rDest + yVec;
				rDest = ref Unsafe.Add(ref rDest, 1);
			}
			// Moves the scalar cursor to where the vector loop stopped, so the tail loop covers
			// only the remainder; without acceleration it starts at the first element.
			selfRef = ref Unsafe.As<Vector<float>, float>(ref rDest);
		}

		while (Unsafe.IsAddressLessThan(ref selfRef, ref tailRef))
		{
			// Operator
			selfRef += amount;
			selfRef = ref Unsafe.Add(ref selfRef, 1);
		}
	}

	private static ReadOnlySpan<byte> Log2Table() => new byte[]
	{
		0, 9, 1, 10, 13, 21, 2, 29, 11, 14, 16, 18, 22, 25, 3, 30,
		8, 12, 20, 28, 15, 17, 24, 7, 19, 27, 23, 6, 26, 5, 4, 31
	};

	/// <summary>
	///		Gets the base 2 logarithm of the supplied number, rounded down.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int Log2(uint value)
	{
		// Smearing copies the highest set bit into every lower bit, e.g. 10 (1010) becomes 15
		// (1111), so the result depends only on the top bit's position.
		value |= value >> 1;
		value |= value >> 2;
		value |= value >> 4;
		value |= value >> 8;
		value |= value >> 16;

		// The multiply and shift keep the top 5 bits, giving an index 0..31 into the 32-byte
		// table.
		return Unsafe.AddByteOffset(ref MemoryMarshal.GetReference(Log2Table()), (IntPtr) (int) ((value * 0x07C4ACDDu) >> 27));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Clamp(float value, float min, float max)
	{
		// Max is tested first, so if min exceeds max a value at or above max returns max; NaN
		// fails both tests and is returned unchanged.
		if (value >= max)
			return max;

		if (value <= min)
			return min;

		return value;
	}
}
