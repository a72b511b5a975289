using System;
using System.Diagnostics;

/// <summary>
/// Represents a stacked value change.
/// </summary>
internal sealed class ScaleContext : LengthValueBase {
    /// <summary>
    /// Equality and hash both use the stacked flag and the portion.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool stacked;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double value;

    /// <summary>
    /// Initializes a new instance of the <see cref="ScaleContext"/> class.
    /// </summary>
    /// <param name="summed">if set to <c>true</c> [stacked].</param>
    /// <param name="portion">The portion.</param>
    public ScaleContext(bool summed, double portion) {
        stacked = summed;
        value = portion;
    }

    /// <summary>
    /// Gets the change type.
    /// </summary>
    /// <value></value>
    [System.Runtime.CompilerServices.SpecialName]
    public override LengthKind GetGrouping() {
        return LengthKind.Stacked;
    }

    /// <summary>
    /// Gets a value indicating whether the portion is zero or negative.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsNonPositive() {
        // A NaN portion returns false, since comparisons with NaN are false.
        return GetValue() <= 0d;
    }

    public bool IsStacked() {
        return stacked;
    }

    /// <summary>
    /// Gets the portion.
    /// </summary>
    /// <value>The portion.</value>
    public double GetValue() {
        return value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is empty.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is empty; otherwise, <c>false</c>.
    /// </value>
    public bool IsNaN() {
        return double.IsNaN(GetValue());
    }

    internal override void AddToHash(ref HashBuilder a) {
        a.bjpe(IsStacked().GetHashCode());
        a.bjpe(GetValue().GetHashCode());
    }

    public override bool Equals(LengthValueBase a) {
        // Any other LengthValueBase type casts to null and compares unequal.
        return IsEqualTo(a as ScaleContext);
    }

    public bool IsEqualTo(ScaleContext other) {
        if (other != null && IsStacked() == other.IsStacked()) {
            // NaN matches NaN here, unlike ==, so two empty instances are equal; 0 and -0 also
            // compare equal.
            if (!double.IsNaN(GetValue())) {
                return GetValue() == other.GetValue();
            }
            return double.IsNaN(other.GetValue());
        }
        return false;
    }

    /// <summary>
    /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
    /// </summary>
    /// <param name="a">The format.</param>
    /// <param name="b">The provider.</param>
    /// <returns>
    /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
    /// </returns>
    public override string __n2424047c07da8e709cddbe82(string a, IFormatProvider b) {
        // The format string applies to the portion only; the flag is rendered with the provider
        // alone.
        return string.Format(b, StringTable.GetLabel(-535403901), IsStacked().ToString(b), GetValue().ToString(a, b));
    }
}
