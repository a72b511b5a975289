/*
 * Compares doubles within an epsilon band. Values strictly between -epsilon and +epsilon count as
 * zero, and ordered comparisons widen or narrow their bounds by epsilon. SnapUp and SnapDown round
 * to a whole number, treating values within epsilon of an integer as that integer.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct Tolerance
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double maxValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double minValue;

    public Tolerance(double epsilon)
    {
        maxValue = epsilon;
        minValue = -epsilon;
    }

    /// <summary>
    /// With this default, 1e-9 counts as zero and 1e-7 counts as positive.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly Tolerance Default = new Tolerance(epsilon: 1e-8);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsZero(double value)
    {
        // Both bounds are exclusive, so a value exactly equal to epsilon is neither zero nor
        // positive.
        return value > minValue && value < maxValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsPositive(double value)
    {
        return value > maxValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsNegative(double value)
    {
        return value < minValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool AreEqual(double value1, double value2)
    {
        return IsZero(value1 - value2);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsGreater(double value1, double value2)
    {
        // value1 must exceed value2 by more than epsilon. For example, 1 + 5e-9 is not greater
        // than 1 under Default.
        return value1 > value2 + maxValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsLess(double value1, double value2)
    {
        return value1 < value2 - maxValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsGreaterOrEqual(double value1, double value2)
    {
        return value1 >= value2 - maxValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsLessOrEqual(double value1, double value2)
    {
        // This is value1 <= value2 + epsilon, written with the operands swapped.
        return value2 >= value1 - maxValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double SnapUp(double value)
    {
        // IEEERemainder gives the distance to the nearest integer, so a value within epsilon of an
        // integer rounds to it instead of moving up. For example, 2.000000001 gives 2, while 2.3
        // gives 3.
        double remainder = Math.IEEERemainder(value, 1);
        if (IsZero(remainder))
            return Math.Round(value);

        return Math.Ceiling(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double SnapDown(double value)
    {
        // Near-integers snap to that integer instead of dropping by one. For example, 2.9999999999
        // gives 3, while 2.7 gives 2.
        double remainder = Math.IEEERemainder(value, 1);
        if (IsZero(remainder))
            return Math.Round(value);

        return Math.Floor(value);
    }
}
