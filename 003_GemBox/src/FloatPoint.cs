/*
 * Immutable pair of float coordinates with value equality. Equality compares X and then Y with
 * float.Equals, the hash combines both through HashBuilder, and ToString formats them with the
 * invariant culture using a pattern from the string table.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct FloatPoint : IEquatable<FloatPoint> {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float X;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float Y;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public FloatPoint(float x, float y) {
        X = x;
        Y = y;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(FloatPoint a, FloatPoint b) {
        return a.Equals(b);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(FloatPoint a, FloatPoint b) {
        return !a.Equals(b);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode() {
        return HashBuilder.Combine(X, Y);
    }

    public override string ToString() {
        // Invariant formatting keeps the decimal separator the same whatever the current culture
        // is.
        return FormattableString.Invariant(FormattableStringFactory.Create(StringTable.GetLabel(-535608925), X, Y));
    }

    public override bool Equals(object obj) {
        if (obj is FloatPoint) {
            return Equals((FloatPoint)obj);
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(FloatPoint other) {
        // float.Equals differs from the == operator on floats because it treats NaN as equal to
        // NaN. A point with NaN coordinates therefore equals itself under ==, !=, and Equals.
        if (X.Equals(other.X)) {
            return Y.Equals(other.Y);
        }
        return false;
    }

}
