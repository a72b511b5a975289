/*
 * Immutable tuple of up to seven floats plus a kind tag that records which public constructor
 * built it. Each public constructor fills the slots it takes, zeroes the rest and passes
 * everything to the private constructor. Equality and hashing cover the kind and all seven slots,
 * so instances can serve as dictionary or set keys.
 */
using System;

internal sealed class FloatTuple : IEquatable<FloatTuple> {
    /// <summary>
    /// Kind is 0, 1, 2, 3 or 4 for the one-, three-, four-, five- and seven-value constructors. It
    /// keeps FloatTuple(1f) distinct from FloatTuple(1f, 0f, 0f), even though their slots hold the
    /// same values.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly dsh kind;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float first;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float second;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float third;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float fourth;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float fifth;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float sixth;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float seventh;
    /// <summary>
    /// Unused slots are filled with 0.0f, so GetSecond on a one-value tuple returns 0 instead of
    /// failing.
    /// </summary>
    public FloatTuple(float first) : this((dsh)0, first, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f) {}
    public FloatTuple(float first, float second, float third) : this((dsh)1, first, second, third, 0.0f, 0.0f, 0.0f, 0.0f) {}
    public FloatTuple(float first, float second, float third, float fourth) : this((dsh)2, first, second, third, fourth, 0.0f, 0.0f, 0.0f) {}
    public FloatTuple(float first, float second, float third, float fourth, float fifth) : this((dsh)3, first, second, third, fourth, fifth, 0.0f, 0.0f) {}
    public FloatTuple(float first, float second, float third, float fourth, float fifth, float sixth, float seventh) : this((dsh)4, first, second, third, fourth, fifth, sixth, seventh) {}
    private FloatTuple(dsh kind, float first, float second, float third, float fourth, float fifth, float sixth, float seventh) {
        this.kind = kind; this.first = first; this.second = second; this.third = third; this.fourth = fourth; this.fifth = fifth; this.sixth = sixth; this.seventh = seventh;
    }
    public dsh GetKind() { return this.kind; }
    public float GetFirst() { return this.first; }
    public float GetSecond() { return this.second; }
    public float GetThird() { return this.third; }
    public float GetFourth() { return this.fourth; }
    public float GetFifth() { return this.fifth; }
    public float GetSixth() { return this.sixth; }
    public float GetSeventh() { return this.seventh; }
    /// <summary>
    /// Compares slots with float.Equals, not ==, so two NaN slots count as equal. A tuple holding
    /// NaN therefore still equals itself, which keeps it consistent with GetHashCode.
    /// </summary>
    public bool Equals(FloatTuple other) {
        if (other == null) { return false; }
        // No == operator is declared on this class, so this is a reference check that skips the
        // field comparison for the same instance.
        if (this == other) { return true; }
        return this.GetKind() == other.GetKind()
            && this.GetFirst().Equals(other.GetFirst())
               && this.GetSecond().Equals(other.GetSecond())
               && this.GetThird().Equals(other.GetThird())
               && this.GetFourth().Equals(other.GetFourth())
               && this.GetFifth().Equals(other.GetFifth())
               && this.GetSixth().Equals(other.GetSixth())
               && this.GetSeventh().Equals(other.GetSeventh());
    }
    /// <summary>
    /// Any object that is not a FloatTuple, including null, gives false through the as-cast.
    /// </summary>
    public override bool Equals(object obj) {
        var tuple = obj as FloatTuple;
        return tuple != null && this.Equals(tuple);
    }
    /// <summary>
    /// Hashes the kind and each float's own hash code, the same fields Equals compares, so equal
    /// tuples always hash alike.
    /// </summary>
    public override int GetHashCode() {
        return HashBuilder.Combine<dsh, int, int, int, int, int, int, int>(this.GetKind(), this.GetFirst().GetHashCode(), this.GetSecond().GetHashCode(),
            this.GetThird().GetHashCode(), this.GetFourth().GetHashCode(), this.GetFifth().GetHashCode(),
            this.GetSixth().GetHashCode(), this.GetSeventh().GetHashCode());
    }
}
