using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

/// <summary>
/// Lazy vector that reports a fixed count and returns the same value at every index without storing
/// elements. Static presets cover the empty vector, zero-filled vectors of lengths 1, 3 and 4, and
/// a single 1.0.
/// </summary>
internal sealed class RepeatedValue : DoubleVector {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int count;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double value;
    /// <summary>
    /// Count 0 and value 0; used only for Empty.
    /// </summary>
    private RepeatedValue() {
    }
    private RepeatedValue(int count)
        : this(count, 0.0) {
    }
    internal RepeatedValue(int count, double value) {
        this.count = count;
        this.value = value;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly RepeatedValue Empty = new RepeatedValue();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly RepeatedValue One = new RepeatedValue(1);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly RepeatedValue Triple = new RepeatedValue(3);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly RepeatedValue Quad = new RepeatedValue(4);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly RepeatedValue UnitValue = new RepeatedValue(1, 1.0);
    [SpecialName]
    public override int GetCount() {
        return count;
    }
    [SpecialName]
    internal override bool IsLazy() {
        // Always lazy, since elements are computed on read rather than stored.
        return true;
    }
    protected override double GetValue(int index) {
        return value;
    }
    /// <summary>
    /// Two RepeatedValue instances are compared by value alone; any other vector is compared
    /// element by element over this instance's count, using DoubleEquality, so it needs at least
    /// that many elements.
    /// </summary>
    protected internal override bool ContentEquals(DoubleVector other) {
        if (other is RepeatedValue repeated) {
            return value == repeated.value;
        }
        for (int i = 0; i < count; i++) {
            if (!Comparers.DoubleEquality.Equals(value, other[i])) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Adds the value's hash once per element, so the hash depends on the count as well as the
    /// value; Empty adds nothing.
    /// </summary>
    public override void CombineHash(ref HashBuilder hash) {
        for (int i = 0; i < count; i++) {
            hash.Add(value.GetHashCode());
        }
    }
}
