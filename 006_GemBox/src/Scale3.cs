/*
 * Immutable colour value of three float components plus a white point, which defaults to
 * StandardIlluminants.IlluminantD50. Every constructor leads to the vector constructor, which
 * clamps the components before storing them. Equality and hashing include the white point, so
 * identical components with different white points are not equal.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

internal readonly struct Scale3 : IEquatable<Scale3>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float level;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float delta;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float angle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly FloatVector3 kind;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Scale3(float l, float ab, float bb) : this(
        l, ab, bb, Default) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Scale3(float l, float ab, float bb, FloatVector3 whitePoint) : this(
        new System.Numerics.Vector3(l, ab, bb), whitePoint) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Scale3(System.Numerics.Vector3 value) : this(value,
        Default) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Scale3(System.Numerics.Vector3 value, FloatVector3 whitePoint)
    {
        // Clamps each component to its range: level [0,100], delta [-200,200], angle [0,360]. For
        // example, (120, -250, 400) becomes (100, -200, 360).
        value = System.Numerics.Vector3.Clamp(value, minValue, maxValue);

        level = value.X;
        delta = value.Y;
        angle = value.Z;
        kind = whitePoint;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly FloatVector3 Default =
        StandardIlluminants.IlluminantD50;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly System.Numerics.Vector3 minValue =
        new System.Numerics.Vector3(0, -200, 0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly System.Numerics.Vector3 maxValue =
        new System.Numerics.Vector3(100, 200, 360);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(Scale3 a, Scale3 b) => a.Equals(b);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(Scale3 a, Scale3 b) => !a.Equals(b);

    public override int GetHashCode() => HashCombiner.Of(
        level, delta, angle, kind
    );

    /// <summary>
    /// Uses the invariant culture so the decimal separator does not depend on the current culture.
    /// The white point is not printed.
    /// </summary>
    public override string ToString() => System.FormattableString.Invariant(
        $"L: {level}, a: {delta}, b: {angle}"
    );

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override bool Equals(object obj)
    {
        if (obj is Scale3 labColor)
            return Equals(labColor);
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(Scale3 other) =>
        level.Equals(other.level) &&
        delta.Equals(other.delta) &&
        angle.Equals(other.angle) &&
        kind.Equals(other.kind);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetPercent()
    {
        // For example, level 50 and delta 10 give 20. When both are 0 the result is NaN and is
        // reported as 0, but a nonzero delta over level 0 gives infinity, which is returned
        // unchanged.
        var chromaSquared = 100 * (delta / level);
        return float.IsNaN(chromaSquared) ? 0f : chromaSquared;
    }
}

#pragma warning restore 1591
