using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal static class SpanMath
{
	public static void FillSpan(this Span<float> span, float value)
	{
		ref float current = ref MemoryMarshal.GetReference(span);
		// Each element has value added to it, not overwritten by it, so existing contents are kept
		// and added to. Whole vectors go first and the scalar loop finishes the tail; with 10
		// floats and a vector width of 8, that is one vector step and two scalar steps.
		ref float end = ref Unsafe.Add(ref current, span.Length);
		if (Vector.IsHardwareAccelerated)
		{
			int vectorCount = span.Length / Vector<float>.Count;
			ref Vector<float> currentVector = ref Unsafe.As<float, Vector<float>>(ref current);
			ref Vector<float> vectorEnd = ref Unsafe.Add(ref currentVector, vectorCount);
			Vector<float> increment = new Vector<float>(value);
			while (Unsafe.IsAddressLessThan(in currentVector, in vectorEnd))
			{
				currentVector += increment;
				currentVector = ref Unsafe.Add(ref currentVector, 1);
			}
			current = ref Unsafe.As<Vector<float>, float>(ref currentVector);
		}
		while (Unsafe.IsAddressLessThan(in current, in end))
		{
			current += value;
			current = ref Unsafe.Add(ref current, 1);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int Log2Floor(uint value)
	{
		// Log2 of 0 returns 0, so inputs 0 and 1 give the same result.
		return BitOperations.Log2(value);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static float Clamp(float value, float min, float max)
	{
		// max is checked first, so if min exceeds max the result is max. A NaN value fails both
		// tests and is returned unchanged.
		if (value >= max)
		{
			return max;
		}
		if (value <= min)
		{
			return min;
		}
		return value;
	}
}
