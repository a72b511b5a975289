#pragma warning disable CS0436

using System;
using System.Collections.Generic;
using System.Net;

// Compares floats within a tolerance.
internal sealed class FloatToleranceComparer : System.Collections.Generic.IEqualityComparer<float>
{
    // Holds an error (epsilon) value for comparing differences.
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float tolerance;

    public FloatToleranceComparer(float error) => tolerance = error;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly FloatToleranceComparer Default = new FloatToleranceComparer(1e-4f);

    public bool Equals(float x, float y)
    {
        // Exact equality first, so infinities of the same sign compare equal where their
        // difference would be NaN.
        if (x.Equals(y))
            return true;
        // With the default tolerance 1e-4, 1.00000f and 1.00005f are equal; equality is not
        // transitive.
        return System.Math.Abs(x - y) < tolerance;
    }

    /// <summary>
    /// Values that count as equal within the tolerance can still hash differently, so hashed
    /// lookups may miss them.
    /// </summary>
    public int GetHashCode(float value) => value.GetHashCode();
}
