/*
 * Record key that holds a non-null CurveParams under ValueKind.ParametricCurve; equality requires
 * the base key to match and the curves' own Equals to agree.
 */
using System.Diagnostics;

internal sealed record CurveValue : BaseKey {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CurveParams curve;

    public CurveValue(CurveParams a) : this(a, DateTimeSource.Unknown) {
    }

    public CurveValue(CurveParams a, DateTimeSource b) : base(ValueKind.ParametricCurve, b) {
        // A null curve throws at once, so GetCurve never returns null.
        curve = a ?? throw new ArgumentNullException(StringResources.GetString(1104304507));
    }

    public CurveParams GetCurve() {
        return curve;
    }

    public bool Equals(CurveValue a) {
        if (a is null) {
            return false;
        }

        if (ReferenceEquals(this, a)) {
            return true;
        }

        return base.Equals(a) && GetCurve().Equals(a.GetCurve());
    }

    /// <summary>
    /// Combines amcu() with the curve's hash, in line with Equals comparing the curve's value.
    /// </summary>
    public override int GetHashCode() {
        return HashCode.Combine(amcu(), GetCurve());
    }
}
