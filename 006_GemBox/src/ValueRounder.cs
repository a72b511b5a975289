/*
 * Compares doubles as equal when Math.Round to digits agrees, so with 2 digits 1.234 and 1.2349
 * match. Hashes use the same rounding so they agree with equality. Math.Round throws for digits
 * outside 0 to 15.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal class ValueRounder(int digitCount) : IEqualityComparer<double>
{
    #region Instance fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int digits = digitCount;

    #endregion

    #region Instance methods

    #region Public

    public bool Equals(double x, double y) => Round(x) == Round(y);
    public int GetHashCode(double value) => Round(value).GetHashCode();

    #endregion

    internal double Round(double value) => Math.Round(value, digits);

    #endregion
}
