/*
 * Compares doubles with small tolerances: a fixed absolute epsilon for zero and sign tests, and a
 * margin scaled by magnitude for equality.
 */
using System.Runtime.CompilerServices;

internal
static
class DoubleTolerance
{
	/// <summary>
	/// Ten times the double machine epsilon; a value strictly inside plus or minus Epsilon counts
	/// as zero and as neither positive nor negative.
	/// </summary>
	private const double Epsilon = 2.220446049250313e-15;


	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsZero(double value)
	{
		return System.Math.Abs(value) < Epsilon;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsPositive(double value)
	{
		return value >= Epsilon;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsNegative(double value)
	{
		return value <= -Epsilon;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsGreaterThanNegative(double value, double limit)
	{
		return value > -limit;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsLessThan(double value, double limit)
	{
		return value < limit;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsLessThanAfterShift(double value, double limit)
	{
		// Example: value 3 and limit 2.5 give 2 < 2.5, so true.
		return value - 1d < limit;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool NearlyEqual(double first, double second, double tolerance)
	{
		if (first == second)
			return true;

		// The margin grows with both magnitudes plus 10, so values near zero still get an absolute
		// margin of ten tolerances. Example: 100 and 100.5 with tolerance 0.001 give range 0.2105
		// and difference -0.5, so false; with tolerance 0.01 the range is 2.105, so true.
		var range = (System.Math.Abs(first) + System.Math.Abs(second) + 10d) * tolerance;
		var difference = first - second;

		return -range < difference && range > difference;
	}
}
