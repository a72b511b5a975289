/*
 * Holds three float channels that are clamped into the range 0 to 255 when the value is built, so
 * no instance can hold a channel outside that range. Equality, hashing and text formatting all
 * work on the already clamped channels.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal readonly struct ClampedRgbColor : IEquatable<ClampedRgbColor>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float X;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float Y;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float Z;

    /// <summary>
    /// Routes through the Vector3 constructor so that the clamp is applied on this path too.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ClampedRgbColor(float x, float y, float z) : this(new Vector3(x, y, z))
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ClampedRgbColor(Vector3 value)
    {
        // Each channel is clamped on its own. For example, (300, -5, 12.5) becomes (255, 0, 12.5).
        value = Vector3.Clamp(value, Min, Max);
        X = value.X;
        Y = value.Y;
        Z = value.Z;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Vector3 Min = Vector3.Zero;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Vector3 Max = new Vector3(255f);

    public static bool operator ==(ClampedRgbColor left, ClampedRgbColor right)
    {
        return left.Equals(right);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(ClampedRgbColor left, ClampedRgbColor right)
    {
        return !left.Equals(right);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode()
    {
        return HashCombiner.Combine<float, float, float>(X, Y, Z);
    }

    public override string ToString()
    {
        // Formatting uses the invariant culture, so the decimal separator does not depend on the
        // current thread's culture.
        return FormattableString.Invariant(FormattableStringFactory.Create(ResourceStrings.GetString(-1865255283), new object[] { X, Y, Z }));
    }

    public override bool Equals(object obj)
    {
        if (obj is ClampedRgbColor other)
            return Equals(other);

        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(ClampedRgbColor other)
    {
        // float.Equals, unlike ==, treats two NaN channels as equal, which keeps Equals consistent
        // with GetHashCode.
        return X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);
    }
}
