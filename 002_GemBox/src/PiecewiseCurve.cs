/*
 * Pairs an array of boundary values with an array of segment keys, requires one fewer boundary
 * than segments, and compares two curves by content.
 */
using System;
using System.Diagnostics;

sealed class PiecewiseCurve : IEquatable<PiecewiseCurve>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly float[] values;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly ObjectKey[] segments;

    public PiecewiseCurve(float[] bounds, ObjectKey[] encode)
    {
        Guard2.RequireNotNull(bounds, ResourceStrings.ResolveString(1898409777));
        Guard2.RequireNotNull(encode, ResourceStrings.ResolveString(1898409763));
        // Three segments need exactly two boundaries; any other pair of lengths fails this check.
        Guard2.RequireTrue(bounds.Length == (encode.Length - 1), ResourceStrings.ResolveString(1898409810), ResourceStrings.ResolveString(1898409845));

        // Both arrays are kept by reference, so later changes through the caller's arrays or the
        // getters show up here and in Equals.
        this.values = bounds;
        this.segments = encode;
    }

    public float[] GetValues()
    {
        return (values);
    }

    public ObjectKey[] GetSegments()
    {
        return (segments);
    }

    public bool Equals(PiecewiseCurve other)
    {
        if ((object)other == null)
        {
            return false;
        }

        if ((object)this == (object)other)
        {
            return true;
        }

        // Two curves are equal only when both arrays match element by element in the same order; a
        // null argument is never equal.
        return GetValues().AsSpan().SequenceEqual(other.GetValues()) && GetSegments().AsSpan().SequenceEqual(other.GetSegments());
    }
}
