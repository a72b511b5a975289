/*
 * Helpers for null-tolerant equality and hashing, marked for aggressive inlining. A null value
 * hashes to 0. Strings hash through the ordinal or ordinal-ignore-case comparers, so with the
 * ignore-case forms "Abc" and "ABC" get the same hash.
 */
using System.Runtime.CompilerServices;

static class HashExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool SafeEquals<T>(this T firstValue, T secondValue) where T : class, System.IEquatable<T>
    {
		// Equal references, including two nulls, count as equal; a null first value against a
		// non-null second is unequal without calling Equals.
		return ReferenceEquals(firstValue, secondValue) || (firstValue != null && firstValue.Equals(secondValue));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int SafeHashCode<T>(this T value) where T : class
	{
		return (value == null) ? 0 : value.GetHashCode();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int OrdinalHash(this string s)
	{
		return System.StringComparer.Ordinal.GetHashCode(s);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int OrdinalIgnoreCaseHash(this string s)
	{
		return System.StringComparer.OrdinalIgnoreCase.GetHashCode(s);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int NullSafeOrdinalHash(this string s)
	{
		return (s == null) ? 0 : s.OrdinalHash();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int NullSafeOrdinalIgnoreCaseHash(this string s)
	{
		return (s == null) ? 0 : s.OrdinalIgnoreCaseHash();
	}
}
