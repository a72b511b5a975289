using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
///     Represents an RGB color whose components are clamped to the range from 0 to 255.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
internal readonly struct RgbColor : IEquatable<RgbColor> {
    /// <summary>
    ///     Gets the R component of this color.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float X;

    /// <summary>
    ///     Gets the G component of this color.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float Y;

    /// <summary>
    ///     Gets the B component of this color.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float Z;

    /// <summary>
    ///     Creates a new <see cref="RgbColor" /> structure.
    /// </summary>
    /// <param name="r">The R component of the color.</param>
    /// <param name="g">The G component of the color.</param>
    /// <param name="b">The B component of the color.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public RgbColor(float r, float g, float b) : this(new Vector3(r, g, b)) {
    }

    /// <summary>
    ///     Creates a new <see cref="RgbColor" /> structure.
    /// </summary>
    /// <param name="xyz">The color to create from a color encoding where the X, Y and Z components specify the red, green and blue components respectively.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public RgbColor(Vector3 xyz) {
        // Clamping happens once, here, so every constructed value already lies in 0 to 255 per
        // component; NaN input is not caught by the clamp, and equality and hashing compare the
        // stored floats exactly.
        xyz = Vector3.Clamp(xyz, Min, Max);
        X = xyz.X;
        Y = xyz.Y;
        Z = xyz.Z;
    }

    /// <summary>
    ///     Determines whether two <see cref="RgbColor" /> are equal.
    /// </summary>
    /// <param name="a">A color.</param>
    /// <param name="b">A color.</param>
    /// <returns><c>true</c> if a color is equal to other; otherwise, <c>false</c>.</returns>
    public static bool operator ==(RgbColor a, RgbColor b) => a.Equals(b);

    /// <summary>
    ///     Determines whether two <see cref="RgbColor" /> are not equal.
    /// </summary>
    /// <param name="a">A color.</param>
    /// <param name="b">A color.</param>
    /// <returns><c>true</c> if a color is not equal to other; otherwise, <c>false</c>.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(RgbColor a, RgbColor b) => !a.Equals(b);

    /// <summary>
    ///     Returns the hash code for this instance.
    /// </summary>
    /// <returns>A 32-bit signed integer hash code.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode() => HashCode.Combine(X, Y, Z);

    /// <summary>
    /// Formatted with the invariant culture so the decimal separator does not depend on the current
    /// culture, e.g. "R=12.5 G=0 B=255".
    /// </summary>
    public override string ToString() => FormattableString.Invariant($"{"R"}={X} {"G"}={Y} {"B"}={Z}");

    /// <summary>
    /// Bounds used by the constructor's clamp; Max is 255 in every component, so new RgbColor(300,
    /// -4, 10) stores 255, 0, 10.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Vector3 Min = Vector3.Zero, Max = new Vector3(0XFF);

    /// <summary>
    ///     Determines whether another color is equals to this one.
    /// </summary>
    /// <param name="other">A color to compare.</param>
    /// <returns><c>true</c> if the given parameter is equal to this color; otherwise, <c>false</c>.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(RgbColor other) => X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);

    /// <summary>
    ///     Determines whether the specified object and this instance are equal.
    /// </summary>
    /// <param name="obj">An object to compare.</param>
    /// <returns><c>true</c> if obj and this instance are the same type and represent the same value; otherwise, <c>false</c>.</returns>
    public override bool Equals(object obj) {
        // Only a boxed RgbColor can match; any other type, or null, compares unequal.
        if (obj is RgbColor other)
            return Equals(other);

        return false;
    }
}
