using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// HSV color whose components are clamped on construction: hue to 0..360, saturation and value to
/// 0..1.
/// </summary>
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
    public HsvColor(float a, float b, float c) : this(new Vector3(a, b, c))
    {
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public HsvColor(Vector3 a)
    {
        // Clamping here is the only check, so out-of-range input never throws; for example (400,
        // -0.5, 2) becomes (360, 0, 1).
        a = Vector3.Clamp(a, MinValues, MaxValues);
        this.Hue = a.X;
        this.Saturation = a.Y;
        this.Value = a.Z;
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
        // Must combine the same three fields that Equals compares so equal colors hash equally.
        return HashCombiner.Of(this.Hue, this.Saturation, this.Value);
    }
    public override string ToString()
    {
        return FormattableString.Invariant(FormattableStringFactory.Create(ResourceStrings.GetString(-1865255013), this.Hue, this.Saturation, this.Value));
    }
    public override bool Equals(object a)
    {
        return a is HsvColor b && this.Equals(b);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Equals(HsvColor a)
    {
        // Exact float comparison with float.Equals, so NaN equals NaN and tiny rounding
        // differences make colors unequal.
        return this.Hue.Equals(a.Hue) && this.Saturation.Equals(a.Saturation) && this.Value.Equals(a.Value);
    }
}
