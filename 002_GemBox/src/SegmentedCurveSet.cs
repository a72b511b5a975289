/*
 * Holds an array of PiecewiseCurve segments as a CurveSetBase of kind fm.CurveSet. Two sets are
 * equal only when their base parts match and every segment matches in order.
 */
using System;

internal sealed class SegmentedCurveSet : CurveSetBase, IEquatable<SegmentedCurveSet>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly PiecewiseCurve[] segments;

    /// <summary>
    /// The base call runs before the body, so a null array passes 1 to the base constructor and is
    /// then rejected with ArgumentNullException here.
    /// </summary>
    public SegmentedCurveSet(PiecewiseCurve[] segments) : base(fm.CurveSet, segments != null ? segments.Length : 1, segments != null ? segments.Length : 1)
    {
        this.segments = segments ?? throw new ArgumentNullException("segments");
    }

    public PiecewiseCurve[] GetSegments() => this.segments;

    public override bool Equals(CurveSetBase other) => other is SegmentedCurveSet other1 && this.Equals(other1);

    public bool Equals(SegmentedCurveSet other) => base.Equals(other) && this.GetSegments().AsSpan().SequenceEqual(other.GetSegments());
}
