/*
 * A stacked series value made of an explicit flag and a magnitude. Equality and hashing use both
 * fields, and NaN magnitudes compare equal to each other. Formatting joins the two parts as
 * "flag:magnitude". The kind is always reported as dwh.Stacked. A value is non-positive when its
 * magnitude is zero or below.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class StackingValue : SeriesValueBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool isExplicit;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double magnitude;
    public StackingValue(bool isExplicit, double magnitude) {
        this.isExplicit = isExplicit;
        this.magnitude = magnitude;
    }
    [SpecialName]
    public override dwh __nfa8c1c862dbce505cf42798d() {
        return dwh.Stacked;
    }
    [SpecialName]
    public override bool IsNonPositive() {
        // A NaN magnitude fails the comparison, so NaN does not count as non-positive.
        return GetMagnitude() <= 0;
    }
    public bool GetIsExplicit() {
        return isExplicit;
    }
    public double GetMagnitude() {
        return magnitude;
    }
    public bool IsNotANumber() {
        return double.IsNaN(GetMagnitude());
    }
    internal override void AddToHash(ref HashCode hash) {
        hash.Add(GetIsExplicit().GetHashCode());
        hash.Add(GetMagnitude().GetHashCode());
    }
    public override bool Equals(SeriesValueBase other) {
        // A SeriesValueBase of any other type becomes null through the cast and compares unequal.
        return EqualsValue(other as StackingValue);
    }
    public bool EqualsValue(StackingValue other) {
        // Unlike ==, NaN matches NaN here. For example, (true, NaN) equals (true, NaN), while
        // (false, 2) differs from (true, 2) because the flags differ.
        return other != null &&
            GetIsExplicit() == other.GetIsExplicit() &&
            (!double.IsNaN(GetMagnitude())
                ? GetMagnitude() == other.GetMagnitude()
                : double.IsNaN(other.GetMagnitude()));
    }
    public override string FormatValue(string format, IFormatProvider provider) {
        // With isExplicit true, magnitude 1.5, a null format and the invariant culture, this gives
        // "True:1.5".
        return string.Format(provider, "{0}:{1}", GetIsExplicit().ToString(provider), GetMagnitude().ToString(format, provider));
    }
}
