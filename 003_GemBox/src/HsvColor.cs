/*
 * Immutable hue, saturation and value triple, clamped on construction to hue 0 to 360 and
 * saturation and value 0 to 1, with per-component equality, hashing and invariant-culture text.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System;

internal readonly struct HsvColor : IEquatable<HsvColor>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Vector3 MinValues = Vector3.Zero;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Vector3 MaxValues = new Vector3(360.0f, 1f, 1f);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float hue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float saturation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float value;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public HsvColor(float hue, float saturation, float value):this(new Vector3(hue, saturation, value))
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public HsvColor(Vector3 components)
    {
        // Out-of-range parts are clamped, not wrapped or rejected: (400, -0.5, 0.3) becomes (360,
        // 0, 0.3).
        components = Vector3.Clamp(components, MinValues, MaxValues);
        hue = components.X;
        saturation = components.Y;
        value = components.Z;
    }

    /// <summary>
    /// Both operators go through Equals(HsvColor), so they follow its per-component float rules.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(HsvColor left, HsvColor right)
    {
        return left.Equals(right);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(HsvColor left, HsvColor right)
    {
        return !left.Equals(right);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode()
    {
        // Combines the same three fields that Equals compares, so equal colors hash alike.
        return HashBuilder.Combine<float, float, float>(hue, saturation, value);
    }

    public override string ToString()
    {
        // Invariant formatting keeps the decimal separator independent of the current culture.
        return FormattableString.Invariant(FormattableStringFactory.Create(StringTable.GetLabel(-535609035), hue, saturation, value));
    }

    public override bool Equals(object obj)
    {
        if (obj is HsvColor) {
            HsvColor other = (HsvColor)obj;
            return Equals(other);
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(HsvColor other)
    {
        // float.Equals treats two NaN values as equal, unlike the == operator on floats.
        if (hue.Equals(other.hue)) {
            if (saturation.Equals(other.saturation)) {
                return value.Equals(other.value);
            }
        }
        return false;
    }
}
