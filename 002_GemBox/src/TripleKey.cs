/*
 * Value key made of a curve kind and two unsigned numbers, usable as a dictionary key. Equality
 * needs all three fields to match, and the operators and both Equals overloads share that one
 * check. The hash combines the same three fields, so equal keys hash alike.
 */
using System;

internal readonly struct TripleKey :
    IEquatable<TripleKey>
{
    private readonly CurveKind family;
    private readonly uint size;
    private readonly uint indexOffset;

    public TripleKey(CurveKind family, uint size, uint indexOffset)
    {
        this.family = family;
        this.size = size;
        this.indexOffset = indexOffset;
    }

    public CurveKind Handle() => this.family;

    public uint FirstPart() => this.size;

    public uint SecondPart() => this.indexOffset;

    public static bool operator ==(TripleKey a, TripleKey b) => a.Equals(b);

    public static bool operator !=(TripleKey a, TripleKey b) => !a.Equals(b);

    /// <summary>
    /// Null or a boxed value of another type gives false.
    /// </summary>
    public override bool Equals(object obj) => obj is TripleKey other && this.Equals(other);

    public bool Equals(TripleKey other) =>
        this.Handle().Equals(other.Handle()) &&
        this.FirstPart().Equals(other.FirstPart()) &&
        this.SecondPart().Equals(other.SecondPart());

    public override int GetHashCode() => HashCode.Combine(this.Handle(), this.FirstPart(), this.SecondPart());

    public override string ToString() => $"{this.Handle()}, {this.FirstPart()}, {this.SecondPart()})";
}
