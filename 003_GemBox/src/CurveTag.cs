/*
 * Represents a curve tag as an array of float values that may be empty, hold one value or hold a
 * table. The constructors all lead into the last one, which turns a null array into an empty one,
 * so the accessors never see null. Equality takes the base comparison plus the values in order,
 * and the hash mixes the tag kind with every value.
 */
using System;
using System.Linq;

/// <summary>
/// <para>Tag holding single value or n-length table of one or two byte values.</para>
/// <para>See <strong>10.6 curveType</strong> in the ICC spec.</para>
/// </summary>
internal sealed class CurveTag : ColorSpaceBase, IEquatable<CurveTag> {

    /// <summary>
    /// GetCurveValues hands out this array itself, so changes a caller makes to its elements show
    /// in this tag and in its equality and hash.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float[] curveValues;

    // ------------------------------------------------------------------------------------------ //
    // ---------------------------------------- INITIALIZE -------------------------------------- //
    // ------------------------------------------------------------------------------------------ //

    public CurveTag() : this(Array.Empty<float>(), ColorProfileKind.Unknown) {
    }

    public CurveTag(float value) : this([value], ColorProfileKind.Unknown) {
    }

    public CurveTag(float[] values) : this(values, ColorProfileKind.Unknown) {
    }

    public CurveTag(ColorProfileKind kind) : this(Array.Empty<float>(), kind) {
    }

    public CurveTag(float value, ColorProfileKind kind) : this([value], kind) {
    }

    public CurveTag(float[] values, ColorProfileKind kind) : base(ArrayKind.Curve, kind) {
        curveValues = values ?? Array.Empty<float>();
    }

    // ------------------------------------------------------------------------------------------ //
    // ------------------------------------- PUBLIC METHODS ------------------------------------- //
    // ------------------------------------------------------------------------------------------ //

    public float[] GetCurveValues() {
        return curveValues;
    }

    /// <summary>
    /// Gives the value only when the curve holds exactly one: [2.2] gives 2.2, while [] or [0, 0.5,
    /// 1] give 0, so callers need HasSingleValue to tell a real 0 from no single value.
    /// </summary>
    public float GetValue() {
        if (!HasSingleValue()) {
            return 0;
        }

        return GetCurveValues()[0];
    }

    public bool IsEmpty() {
        return GetCurveValues().Length == 0;
    }

    public bool HasSingleValue() {
        return GetCurveValues().Length == 1;
    }

    // ------------------------------------------------------------------------------------------ //
    // ------------------------------------ OBJECT OVERRIDES ------------------------------------ //
    // ------------------------------------------------------------------------------------------ //

    public override bool Equals(ColorSpaceBase other) {
        return other is CurveTag equatable && Equals(equatable);
    }

    public bool Equals(CurveTag other) {
        if (other == null) {
            return false;
        }

        // Same reference: skip the per-element comparison below.
        if (this == other) {
            return true;
        }

        return base.Equals(other) && GetCurveValues().AsSpan().SequenceEqual(other.GetCurveValues());
    }

    public override bool Equals(object obj) {
        return obj is CurveTag equatable && Equals(equatable);
    }

    public override int GetHashCode() {
        // Hash combines tag kind with the array contents, as equality does.
        var hash = default(HashBuilder);
        hash.Add(GetTagKind());
        foreach (float value in GetCurveValues()) {
            hash.Add(value);
        }
        return hash.ToHashCode();
    }
}
