/*
 * Thin wrappers over Math.Log and Math.Pow.
 */
using System;

internal sealed class MathHelpers
{
    internal static double SafeLogarithm(double value, double newBase)
    {
        if(value < 0)
            value = 0;

        double log = Math.Log(value, newBase);

        // The log of 0, including clamped negatives, is -Infinity, so 0 is returned.
        if(double.IsInfinity(log) || double.IsNaN(log))
            return value;

        return log;
    }

    /// <summary>
    /// The power comes first: PowerOf(3, 2) = 8.
    /// </summary>
    public static double PowerOf(double power, double baseValue)
    {
        return Math.Pow(baseValue, power);
    }
}
