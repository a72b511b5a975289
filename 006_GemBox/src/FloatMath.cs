/*
 * Helpers for comparing doubles. Zero and sign tests use a fixed threshold that is ten times the
 * double machine epsilon, and the approximate equality test uses a tolerance that grows with the
 * size of its inputs.
 */
using System;
using System.Runtime.CompilerServices;

internal static class FloatMath {
	private const double EpsilonD = 2.220446049250313e-15;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsZero(double value) {
		return Math.Abs(value) < EpsilonD;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsPositive(double value) {
		return value >= EpsilonD;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsNegative(double value) {
		return value <= -EpsilonD;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsGreaterThanNegated(double first, double second) {
		return first > -second;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsLessThan(double first, double second) {
		return first < second;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsLessThanOffset(double first, double second) {
		// Gives the first value a margin of one: 2.5 against 2 compares 1.5 < 2, which is true.
		return first - 1d < second;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsApproximatelyEqual(double value1, double value2, double precision) {
		if (value1 == value2)
			return true;

		// With precision 1e-6, comparing 1 and 1.000001 gives a tolerance of about 1.2e-5, and
		// their difference of 1e-6 falls inside it. The added 10 keeps the tolerance from
		// shrinking to nothing near zero.
		double tolerance = precision * (Math.Abs(value1) + Math.Abs(value2) + 10);
		double difference = value1 - value2;

		return -tolerance < difference && tolerance > difference;
	}
}
