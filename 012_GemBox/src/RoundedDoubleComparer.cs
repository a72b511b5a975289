using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class RoundedDoubleComparer : System.Collections.Generic.IEqualityComparer<double>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int digits;

    /// <summary>
    /// Math.Round throws ArgumentOutOfRangeException unless digits is between 0 and 15.
    /// </summary>
    public RoundedDoubleComparer(int digits)
    {
        this.digits = digits;
    }

    internal double Round(double value)
    {
        return Math.Round(value, digits);
    }

    /// <summary>
    /// Values are equal when they round to the same number at digits places, with Math.Round's
    /// default to-even midpoint rule. Close values on either side of a rounding edge, like 0.1249
    /// and 0.1251 at 2 digits, still differ. NaN never equals itself.
    /// </summary>
    public bool Equals(double x, double y)
    {
        return Round(x) == Round(y);
    }

    public int GetHashCode(double value)
    {
        // Hashing the rounded value keeps hashes consistent with Equals.
        return Round(value).GetHashCode();
    }
}
