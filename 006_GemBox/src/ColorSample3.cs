/*
 * Immutable value pairing a luminance and a chroma with a LineEndingStyle. Equality and ==/!=
 * compare all three fields exactly, the hash code combines the same three, and ToString joins them
 * with separator strings from ResourceStrings.
 */
using System;
using System.Diagnostics;

internal readonly struct ColorSample3 : IEquatable<ColorSample3>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly float luminance;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly float chroma;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly LineEndingStyle space;

    public ColorSample3(float luminance, float chroma, LineEndingStyle space)
    {
        this.luminance = luminance;
        this.chroma = chroma;
        this.space = space;
    }

    public float Luminance()
    {
        return luminance;
    }

    public float Chroma()
    {
        return chroma;
    }

    public LineEndingStyle Space()
    {
        return space;
    }

    public static bool operator ==(ColorSample3 a, ColorSample3 b) => a.Equals(b);
    public static bool operator !=(ColorSample3 a, ColorSample3 b) => !a.Equals(b);

    public bool Equals(ColorSample3 other)
    {
        // Uses exact float comparison, so a sample holding NaN is not equal to itself, while 0.0
        // and -0.0 compare equal.
        return Luminance() == other.Luminance() && Chroma() == other.Chroma() && Space() == other.Space();
    }

    public override bool Equals(object obj)
    {
        return obj is ColorSample3 other && Equals(other);
    }

    public override int GetHashCode()
    {
        return HashCombiner.Of(Luminance(), Chroma(), Space());
    }

    public override string ToString()
    {
        return $"{Luminance()}{ResourceStrings.GetString(-1865157173)}{Chroma()}{ResourceStrings.GetString(-1865157584)}{Space()}";
    }
}
