/*
 * Null-tolerant equality and hash helpers: null equals only null and hashes to 0, and string
 * hashes use the ordinal or ordinal-ignore-case comparer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

#nullable enable

internal static class HashCodeExtensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool SafeEquals<T>(this T first, T second) where T : class, IEquatable<T>
	{
		// Because of the class constraint this is a reference comparison, so the same instance or
		// two nulls return true without calling Equals.
		if (first != second)
		{
			if (first != null)
			{
				return first.Equals(second);
			}
			return false;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int SafeHashCode<T>(this T value) where T : class
	{
		if (value == null)
		{
			return 0;
		}
		return value.GetHashCode();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int OrdinalHashCode(this string value)
	{
		return StringComparer.Ordinal.GetHashCode(value);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int OrdinalIgnoreCaseHashCode(this string value)
	{
		return StringComparer.OrdinalIgnoreCase.GetHashCode(value);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int NullSafeOrdinalHashCode(this string? value)
	{
		// StringComparer.GetHashCode throws ArgumentNullException for null, so null is mapped to 0
		// before the comparer is called.
		if (value == null)
		{
			return 0;
		}
		return value.OrdinalHashCode();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int NullSafeOrdinalIgnoreCaseHashCode(this string? value)
	{
		if (value == null)
		{
			return 0;
		}
		return value.OrdinalIgnoreCaseHashCode();
	}
}
