using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

[DebuggerStepThrough]
internal static class Guard2
{
	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireValueType<TValue>(TValue value, string paramName)
	{
		if (value.GetType().IsValueType)
		{
			return;
		}

		ThrowHelper.ThrowArgumentException(ResourceStrings.ResolveString(1898413029), paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireNotNull<TValue>(TValue value, string paramName) where TValue : class
	{
		// The cast to object avoids any user-defined equality operator on TValue.
		if ((object)value != null)
		{
			return;
		}

		ThrowHelper.ThrowArgumentNullException(paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireNotBlank(string value, string paramName)
	{
		// Null, empty and whitespace-only strings are all rejected.
		if (!string.IsNullOrWhiteSpace(value))
		{
			return;
		}

		ThrowHelper.ThrowNullOrWhiteSpace(value, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual<TValue>(TValue value, TValue limit, string paramName) where TValue : IComparable<TValue>
	{
		if (value.CompareTo(limit) < 0)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<TValue>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan<TValue>(TValue value, TValue limit, string paramName) where TValue : IComparable<TValue>
	{
		if (value.CompareTo(limit) <= 0)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<TValue>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual<TValue>(TValue value, TValue limit, string paramName) where TValue : IComparable<TValue>
	{
		if (value.CompareTo(limit) > 0)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<TValue>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan<TValue>(TValue value, TValue limit, string paramName) where TValue : IComparable<TValue>
	{
		if (value.CompareTo(limit) >= 0)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<TValue>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange<TValue>(TValue value, TValue min, TValue max, string paramName) where TValue : IComparable<TValue>
	{
		// Both bounds are inclusive. If min is greater than max, every value throws.
		if (value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<TValue>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireTrue(bool condition, string paramName, string message)
	{
		// The message is passed through unchanged as the exception text.
		if (condition)
		{
			return;
		}

		ThrowHelper.ThrowArgumentException(message, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireFalse(bool condition, string paramName, string message)
	{
		// This is the inverse of RequireTrue, and a false condition passes.
		if (!condition)
		{
			return;
		}

		ThrowHelper.ThrowArgumentException(message, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireMinLength<T>(ReadOnlySpan<T> span, int minLength, string paramName)
	{
		// The check is inclusive, so a span exactly minLength long passes. With a minLength of
		// zero or less, even an empty span passes.
		if (span.Length >= minLength)
		{
			return;
		}

		ThrowHelper.ThrowTooShort(minLength, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireMinLength<T>(Span<T> span, int minLength, string paramName)
	{
		if (span.Length >= minLength)
		{
			return;
		}

		ThrowHelper.ThrowTooShort(minLength, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireDestinationLength<TSource, TDest>(ReadOnlySpan<TSource> source, Span<TDest> destination, string paramName)
	{
		// The destination may be longer than the source, but not shorter. Two empty spans pass.
		if (destination.Length >= source.Length)
		{
			return;
		}

		ThrowHelper.ThrowArgumentException(ResourceStrings.ResolveString(1898439177), paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireDestinationLength<TSource, TDest>(Span<TSource> source, Span<TDest> destination, string paramName)
	{
		if (destination.Length >= source.Length)
		{
			return;
		}

		ThrowHelper.ThrowArgumentException(ResourceStrings.ResolveString(1898439177), paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(byte value, byte limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<byte>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(byte value, byte limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<byte>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(byte value, byte limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<byte>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(byte value, byte limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<byte>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(byte value, byte min, byte max, string paramName)
	{
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<byte>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(sbyte value, sbyte limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<sbyte>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(sbyte value, sbyte limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<sbyte>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(sbyte value, sbyte limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<sbyte>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(sbyte value, sbyte limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<sbyte>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(sbyte value, sbyte min, sbyte max, string paramName)
	{
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<sbyte>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(short value, short limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<short>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(short value, short limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<short>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(short value, short limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<short>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(short value, short limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<short>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(short value, short min, short max, string paramName)
	{
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<short>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(ushort value, ushort limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<ushort>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(ushort value, ushort limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<ushort>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(ushort value, ushort limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<ushort>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(ushort value, ushort limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<ushort>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(ushort value, ushort min, ushort max, string paramName)
	{
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<ushort>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(char value, char limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<char>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(char value, char limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<char>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(char value, char limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<char>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(char value, char limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<char>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(char value, char min, char max, string paramName)
	{
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<char>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(int value, int limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<int>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(int value, int limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<int>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(int value, int limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<int>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(int value, int limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<int>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(int value, int min, int max, string paramName)
	{
		// Both bounds are inclusive. For example, min 1 and max 5 accept 1 and 5 and reject 0 and
		// 6.
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<int>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(uint value, uint limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<uint>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(uint value, uint limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<uint>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(uint value, uint limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<uint>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(uint value, uint limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<uint>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(uint value, uint min, uint max, string paramName)
	{
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<uint>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(float value, float limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<float>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(float value, float limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<float>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(float value, float limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<float>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(float value, float limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<float>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(float value, float min, float max, string paramName)
	{
		// Any comparison with NaN is false, so a NaN value, or a NaN bound, always throws.
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<float>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(long value, long limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<long>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(long value, long limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<long>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(long value, long limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<long>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(long value, long limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<long>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(long value, long min, long max, string paramName)
	{
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<long>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(ulong value, ulong limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<ulong>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(ulong value, ulong limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<ulong>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(ulong value, ulong limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<ulong>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(ulong value, ulong limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<ulong>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(ulong value, ulong min, ulong max, string paramName)
	{
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<ulong>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(double value, double limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<double>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(double value, double limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<double>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(double value, double limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<double>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(double value, double limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<double>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(double value, double min, double max, string paramName)
	{
		// Any comparison with NaN is false, so a NaN value, or a NaN bound, always throws.
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<double>(value, min, max, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThanOrEqual(decimal value, decimal limit, string paramName)
	{
		if (value < limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThan<decimal>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireGreaterThan(decimal value, decimal limit, string paramName)
	{
		if (value <= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotLessThanOrEqual<decimal>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThanOrEqual(decimal value, decimal limit, string paramName)
	{
		if (value > limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThan<decimal>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireLessThan(decimal value, decimal limit, string paramName)
	{
		if (value >= limit)
		{
			return;
		}

		ThrowHelper.ThrowNotGreaterThanOrEqual<decimal>(value, limit, paramName);
	}

	/// <summary>
	/// Only for internal use.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void RequireInRange(decimal value, decimal min, decimal max, string paramName)
	{
		if (value >= min && value <= max)
		{
			return;
		}

		ThrowHelper.ThrowNotInRange<decimal>(value, min, max, paramName);
	}
}
