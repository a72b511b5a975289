

/// <summary>
/// Small stateless helpers: null-tolerant equality and hash codes for classes and strings, a lookup
/// of a private-use code block in a character map, vectorised float addition over a span, a base-2
/// logarithm, a float clamp, and an exception type for language tags. None of the methods share
/// state or need a call order. The null-safe string hashes map null to 0 and otherwise delegate to
/// the ordinal ones.
/// </summary>
internal static class EqualityExtensions
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static bool EqualsSafe<T>(this T value, T other) where T : class, System.IEquatable<T>
	{
		// The reference check returns true when both are null or are the same instance, and a null
		// value with a non-null other yields false without calling Equals.
		return value == other || (value != null && value.Equals(other));
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int GetSafeHashCode<T>(this T value) where T : class
	{
		if (value == null)
		{
			return 0;
		}
		return value.GetHashCode();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int GetOrdinalHashCode(this string value)
	{
		// Throws NullReferenceException when value is null, so use the null-safe variant for
		// strings that may be null.
		return value.GetHashCode(System.StringComparison.Ordinal);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int GetOrdinalIgnoreCaseHashCode(this string value)
	{
		// "abc" and "ABC" hash equally here, which matches an ordinal case-insensitive comparison.
		return value.GetHashCode(System.StringComparison.OrdinalIgnoreCase);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int GetNullSafeOrdinalHashCode(this string value)
	{
		if (value == null)
		{
			return 0;
		}
		return value.GetOrdinalHashCode();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int GetNullSafeOrdinalIgnoreCaseHashCode(this string value)
	{
		if (value == null)
		{
			return 0;
		}
		return value.GetOrdinalIgnoreCaseHashCode();
	}
}


internal static class CharacterMapExtensions
{
	public static ushort GetPrivateUseBase(this CharacterMap2 map)
	{
		// Takes the first key the map enumerates inside the Unicode private use area
		// U+E000..U+F8FF and keeps only its high byte, so key 0xF041 gives 0xF000 and 0xE123 gives
		// 0xE100; if no key falls in that range the result is 0xF000.
		ushort privateUseBase = 0;
		foreach (var item in map)
		{
			ushort key = (ushort)item.Key;
			if (key >= 57344 && key <= 63743)
			{
				privateUseBase = (ushort)(key & 0xFF00);
				break;
			}
		}
		if (privateUseBase == 0)
		{
			privateUseBase = 61440;
		}
		return privateUseBase;
	}
}


internal static class SpanExtensions
{
	public static void FillSpan(this System.Span<float> span, float value)
	{
		// Despite the name, value is added to every element rather than replacing it, and ptr
		// marks one past the last float to bound the scalar tail loop.
		ref float reference = ref System.Runtime.InteropServices.MemoryMarshal.GetReference(span);
		ref float ptr = ref System.Runtime.CompilerServices.Unsafe.Add(ref reference, span.Length);
		if (System.Numerics.Vector.IsHardwareAccelerated)
		{
			// With 8-wide vectors and 20 elements, vectorCount is 2, so 16 floats are handled in
			// vector steps and the remaining 4 by the scalar loop.
			int vectorCount = span.Length / System.Numerics.Vector<float>.Count;
			ref System.Numerics.Vector<float> reference2 = ref System.Runtime.CompilerServices.Unsafe.As<float, System.Numerics.Vector<float>>(ref reference);
			ref System.Numerics.Vector<float> ptr2 = ref System.Runtime.CompilerServices.Unsafe.Add(ref reference2, vectorCount);
			System.Numerics.Vector<float> vector = new System.Numerics.Vector<float>(value);
			while (System.Runtime.CompilerServices.Unsafe.IsAddressLessThan(ref reference2, ref ptr2))
			{
				reference2 += vector;
				reference2 = ref System.Runtime.CompilerServices.Unsafe.Add(ref reference2, 1);
			}
			// Moves the scalar loop's start to the first float not covered by a whole vector.
			reference = ref System.Runtime.CompilerServices.Unsafe.As<System.Numerics.Vector<float>, float>(ref reference2);
		}
		// This is the only loop when hardware acceleration is off, and an empty span skips it
		// because reference already equals ptr.
		while (System.Runtime.CompilerServices.Unsafe.IsAddressLessThan(ref reference, ref ptr))
		{
			reference += value;
			reference = ref System.Runtime.CompilerServices.Unsafe.Add(ref reference, 1);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int FloorLog2(uint value)
	{
		// Returns the index of the highest set bit, so 10 gives 3, and an input of 0 gives 0.
		return System.Numerics.BitOperations.Log2(value);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static float Clamp(float value, float min, float max)
	{
		// max is tested first, so when min exceeds max, values at or above max return max; a NaN
		// value fails both tests and is returned unchanged.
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


/// <summary>
/// Carries no state beyond the message and inner exception passed to the base Exception.
/// </summary>
internal sealed class LanguageTagException : System.Exception
{
	public LanguageTagException()
	{
	}

	public LanguageTagException(string message)
		: base(message)
	{
	}

	public LanguageTagException(string message, System.Exception innerException)
		: base(message, innerException)
	{
	}
}
