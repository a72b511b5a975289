/*
 * An immutable value of four doubles that can be copied with one component replaced, compared
 * component by component, and turned into an EdgeThickness. Equality and the == and != operators
 * all go through the one Equals that applies Comparisons.bbtp to each component.
 */
using System;

internal readonly struct DoubleQuad : IEquatable<DoubleQuad>
{
    readonly double first;
    readonly double second;
    readonly double third;
    readonly double fourth;

    public DoubleQuad(double first, double second, double third, double fourth)
    {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
    }

    public double GetFirst() => first;
    public double GetSecond() => second;
    public double GetThird() => third;
    public double GetFourth() => fourth;

    /// <summary>
    /// Each With method returns a new instance and leaves the receiver unchanged, since every field
    /// is readonly.
    /// </summary>
    public DoubleQuad WithFirst(double first) => new DoubleQuad(first, second, third, fourth);
    public DoubleQuad WithThird(double third) => new DoubleQuad(first, second, third, fourth);
    public DoubleQuad WithSecond(double second) => new DoubleQuad(first, second, third, fourth);
    public DoubleQuad WithFourth(double fourth) => new DoubleQuad(first, second, third, fourth);

    /// <summary>
    /// Every component must pass Comparisons.bbtp against its counterpart; &amp;&amp; stops at the
    /// first comparison that fails.
    /// </summary>
    public bool Equals(DoubleQuad other) =>
        Comparisons.bbtp(first, other.GetFirst()) && Comparisons.bbtp(third, other.GetThird()) && Comparisons.bbtp(second, other.GetSecond()) && Comparisons.bbtp(fourth, other.GetFourth());

    public override bool Equals(object obj) =>
        obj is DoubleQuad other ? Equals(other) : false;

    /// <summary>
    /// Hashes the exact double values, in the order first, third, second, fourth.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(first.GetHashCode(), third.GetHashCode(), second.GetHashCode(), fourth.GetHashCode());

    /// <summary>
    /// The format arguments go in the order first, third, second, fourth, so placeholder {1}
    /// receives the third component and {2} the second.
    /// </summary>
    public override string ToString() => String.Format(null, ResourceStrings.ResolveString(1898179305), first, third, second, fourth);

    public static bool operator ==(DoubleQuad left, DoubleQuad right) => left.Equals(right);

    public static bool operator !=(DoubleQuad left, DoubleQuad right) => !(left == right);

    /// <summary>
    /// Passes the components in constructor order, first to fourth.
    /// </summary>
    internal EdgeThickness ToRectangle() => new EdgeThickness(first, second, third, fourth);
}
