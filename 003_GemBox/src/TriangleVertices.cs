/*
 * Immutable triple of FloatPoint vertices with value equality. Two instances are equal only when
 * the first, second and third points match position by position, so the same points in a different
 * order compare unequal. The hash combines the three points in order through HashBuilder, and
 * equality follows FloatPoint, where NaN equals NaN.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct TriangleVertices : IEquatable<TriangleVertices> {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FloatPoint first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FloatPoint second;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FloatPoint third;

    public TriangleVertices(FloatPoint first, FloatPoint second, FloatPoint third) {
        this.first = first;
        this.second = second;
        this.third = third;
    }

    public FloatPoint First() {
        return first;
    }

    public FloatPoint Second() {
        return second;
    }

    public FloatPoint Third() {
        return third;
    }

    public static bool operator ==(TriangleVertices a, TriangleVertices b) {
        return a.Equals(b);
    }

    public static bool operator !=(TriangleVertices a, TriangleVertices b) {
        return !a.Equals(b);
    }

    public override bool Equals(object obj) {
        if (obj is TriangleVertices) {
            return Equals((TriangleVertices)obj);
        }
        return false;
    }

    /// <summary>
    /// The third point is compared only after the first and second match.
    /// </summary>
    public bool Equals(TriangleVertices other) {
        if (First().Equals(other.First()) && Second().Equals(other.Second())) {
            return Third().Equals(other.Third());
        }
        return false;
    }

    /// <summary>
    /// Uses the same accessors and order as Equals, so equal instances hash alike.
    /// </summary>
    public override int GetHashCode() {
        return HashBuilder.Combine(First(), Second(), Third());
    }

}
