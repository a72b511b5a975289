using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A curve where n knots separate n+1 segments.
/// </summary>
internal sealed class PiecewiseCurve : IEquatable<PiecewiseCurve>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float[] knots;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Segment[] segments;

    public PiecewiseCurve(float[] a, Segment[] b)
    {
        Guard.NotNull(a, ResourceStrings.GetString(-1865156794));
        Guard.NotNull(b, ResourceStrings.GetString(-1865156684));
        // Requires exactly one more segment than knots; 2 knots need 3 segments.
        Guard.IsTrue(a.Length == b.Length - 1, ResourceStrings.GetString(-1865156699), ResourceStrings.GetString(-1865156710));

        knots = a;
        segments = b;
    }

    public float[] GetKnots()
    {
        return knots;
    }

    public Segment[] GetSegments()
    {
        return segments;
    }

    public bool Equals(PiecewiseCurve other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Compares element by element, so distinct arrays with equal contents are equal.
        return GetKnots().AsSpan().SequenceEqual(new ReadOnlySpan<float>(other.GetKnots())) && GetSegments().AsSpan().SequenceEqual(new ReadOnlySpan<Segment>(other.GetSegments()));
    }
}
