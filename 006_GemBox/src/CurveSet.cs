/*
 * Holds a non-empty set of ShapeKey curves that all have the same number of contours, tagged with
 * CurveKind.ResponseCurveSet16, and compares by value. The constructor checks the array and caches
 * the shared contour count; Equals and GetHashCode both cover the kind, that count and every curve
 * in order, so equal sets hash alike.
 */
using System;
using System.Linq;

internal sealed class CurveSet : CurveSetBase, IEquatable<CurveSet> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort curveLength;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ShapeKey[] curves;

    public CurveSet(ShapeKey[] curves) : this(curves, FixedDataKind.Unknown) {
    }

    public CurveSet(ShapeKey[] curves, FixedDataKind kind) : base(CurveKind.ResponseCurveSet16, kind) {
        Guard.NotNull(curves, ResourceStrings.GetString(-1865157375));
        Guard.ArgumentIsTrue(curves.Length != 0, ResourceStrings.GetString(-1865157375), ResourceStrings.GetString(-1865157260));
        // The caller's array is kept, not copied, and GetCurves returns that same array.
        this.curves = curves;
        // The first curve sets the expected contour count, stored as a ushort; the next line
        // rejects any curve whose count differs, so curves with 3, 3 and 4 contours fail.
        curveLength = (ushort)curves[0].GetContours().Length;
        Guard.ArgumentIsFalse(curves.Any(HasDifferentLength), ResourceStrings.GetString(-1865157375), ResourceStrings.GetString(-1865157284));
    }

    public ushort GetCurveLength() {
        return curveLength;
    }

    public ShapeKey[] GetCurves() {
        return curves;
    }

    public override bool Equals(CurveSetBase other) {
        CurveSet curveSet = other as CurveSet;
        return curveSet != null && Equals(curveSet);
    }

    public bool Equals(CurveSet other) {
        if (other == null) {
            return false;
        }
        if (this == other) {
            return true;
        }
        // Curves are compared element by element in order, so the same curves in a different order
        // are not equal.
        return base.Equals(other) && GetCurveLength() == other.GetCurveLength() && GetCurves().AsSpan().SequenceEqual(other.GetCurves());
    }

    public override bool Equals(object obj) {
        CurveSet curveSet = obj as CurveSet;
        return curveSet != null && Equals(curveSet);
    }

    public override int GetHashCode() {
        HashCombiner hash = new HashCombiner();
        hash.Add(GetKind());
        hash.Add(GetCurveLength());
        foreach (ShapeKey curve in GetCurves()) {
            hash.Add(curve);
        }
        return hash.ToHashCode();
    }

    private bool HasDifferentLength(ShapeKey curve) {
        return curve.GetContours().Length != GetCurveLength();
    }
}
