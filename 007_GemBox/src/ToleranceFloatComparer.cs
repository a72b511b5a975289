/*
 * Equality comparer for floats that treats values as equal when they are exactly equal or differ
 * by less than an absolute tolerance, which is 0.0001 for Default.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ToleranceFloatComparer : IEqualityComparer<float>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly ToleranceFloatComparer Default = new ToleranceFloatComparer(0.0001f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float tolerance;

    public ToleranceFloatComparer(float tolerance)
    {
        this.tolerance = tolerance;
    }

    public bool Equals(float x, float y)
    {
        // float.Equals treats NaN as equal to NaN and matching infinities as equal. The
        // subtraction below would miss both, since Infinity minus Infinity is NaN and NaN <
        // tolerance is false.
        if (x.Equals(y))
        {
            return true;
        }
        // 1.00005 and 1.0 differ by 0.00005 and are equal; 1.0002 and 1.0 are not. The tolerance
        // is absolute, so near 100000, where adjacent floats are about 0.0078 apart, only exact
        // matches count.
        return Math.Abs(x - y) < tolerance;
    }

    public int GetHashCode(float obj)
    {
        return obj.GetHashCode();
    }
}
