/*
 * Immutable hue, saturation and value triple whose constructors clamp hue to [0, 360] and
 * saturation and value to [0, 1], so the stored fields are always in range. It compares field by
 * field and hashes over the three floats.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal readonly struct HsvColor : IEquatable<HsvColor>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Vector3 MinValues = Vector3.Zero;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Vector3 MaxValues = new Vector3(360f, 1f, 1f);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float Hue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float Saturation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float Value;
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public HsvColor(float h, float s, float v) : this(new Vector3(h, s, v))
    {
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public HsvColor(Vector3 vector)
    {
        // Clamping is the only check; (400, -0.2, 0.5) is stored as (360, 0, 0.5).
        vector = Vector3.Clamp(vector, MinValues, MaxValues);
        this.Hue = vector.X;
        this.Saturation = vector.Y;
        this.Value = vector.Z;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(HsvColor a, HsvColor b)
    {
        return a.Equals(b);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(HsvColor a, HsvColor b)
    {
        return !a.Equals(b);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode()
    {
        return HashCombiner.Of(this.Hue, this.Saturation, this.Value);
    }
    public override string ToString()
    {
        // Formats with the invariant culture, so decimal separators do not follow the current
        // culture.
        return FormattableString.Invariant(FormattableStringFactory.Create(ResourceStrings.GetString(-1865255013), this.Hue, this.Saturation, this.Value));
    }
    public override bool Equals(object obj)
    {
        return obj is HsvColor other && this.Equals(other);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(HsvColor other)
    {
        // Uses float.Equals for each field, which treats NaN as equal to NaN, unlike the float ==
        // operator.
        return this.Hue.Equals(other.Hue) && this.Saturation.Equals(other.Saturation) && this.Value.Equals(other.Value);
    }
}
