/*
 * Comparison helpers for doubles; the zero and sign tests share the fixed threshold
 * 2.220446049250313e-15.
 */
using System;
using System.Runtime.CompilerServices;

internal static class FloatingPointHelpers
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsZero(double value)
	{
		// IsZero, IsPositive and IsNegative use the same threshold, so any non-NaN value satisfies
		// exactly one of them and NaN satisfies none.
		return Math.Abs(value) < 2.220446049250313e-15;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsPositive(double value)
	{
		return value >= 2.220446049250313e-15;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsNegative(double value)
	{
		return value <= -2.220446049250313e-15;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsGreaterThanNegative(double value, double limit)
	{
		return value > -limit;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsLess(double value, double limit)
	{
		return value < limit;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsLessAfterDecrement(double value, double limit)
	{
		return value - 1d < limit;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool AlmostEqual(double first, double second, double tolerance)
	{
		// This exact check also makes equal infinities match, which the range test would reject
		// because their difference is NaN.
		if (first == second)
		{
			return true;
		}
		// The tolerance grows with the operands. For 1 and 1.0000001 with tolerance 1e-9, range is
		// 12e-9, and the difference 1e-7 fails the test. With tolerance 1e-6, range is 12e-6 and
		// the values match.
		double range = (Math.Abs(first) + Math.Abs(second) + 10d) * tolerance;
		double difference = first - second;
		return -range < difference && range > difference;
	}
}
