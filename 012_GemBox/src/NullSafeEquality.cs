/*
 * Inlined extension helpers for equality and hashing that accept null references instead of
 * throwing.
 */
using System;
using System.Runtime.CompilerServices;

internal static class NullSafeEquality
{

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool ReferenceOrEquals<T>(this T obj, T other) where T : class, IEquatable<T>
	{
		// Two nulls are equal through ReferenceEquals; a null obj against a non-null other gives
		// false without calling Equals.
		return object.ReferenceEquals(obj, other) || (obj != null && obj.Equals(other));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int GetHashCodeOrZero<T>(this T obj) where T : class
	{
		// Null hashes to 0, so it collides with any object whose own hash is 0.
		return ((obj == null) ? 0 : obj.GetHashCode());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int GetOrdinalHashCode(this string str)
	{
		// String hashes are randomized per process on .NET Core, so never persist this value.
		return str.GetHashCode(StringComparison.Ordinal);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int GetOrdinalIgnoreCaseHashCode(this string str)
	{
		// Strings that differ only in letter case get the same hash.
		return str.GetHashCode(StringComparison.OrdinalIgnoreCase);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int GetNullSafeOrdinalHashCode(this string str)
	{
		// A null string hashes to 0 instead of throwing.
		return str?.GetOrdinalHashCode() ?? 0;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int GetNullSafeIgnoreCaseHashCode(this string str)
	{
		return str?.GetOrdinalIgnoreCaseHashCode() ?? 0;
	}
}
