/*
 * Immutable value holding four doubles; each With method returns a new copy with one component
 * replaced. Equality compares all four components with GeometryExtensions.IsNear, so it follows
 * that helper's tolerance rather than exact equality. The == and != operators route through
 * Equals.
 */
using System;

internal readonly struct Quad2 : IEquatable<Quad2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double first;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double second;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double third;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double fourth;

    public Quad2(double a, double b, double c, double d)
    {
        first = a;
        second = b;
        third = c;
        fourth = d;
    }

    public double First()
    {
        return first;
    }

    public double Second()
    {
        return second;
    }

    public double Third()
    {
        return third;
    }

    public double Fourth()
    {
        return fourth;
    }

    public Quad2 WithFirst(double a)
    {
        return new Quad2(a, Second(), Third(), Fourth());
    }

    public Quad2 WithThird(double a)
    {
        return new Quad2(First(), Second(), a, Fourth());
    }

    public Quad2 WithSecond(double a)
    {
        return new Quad2(First(), a, Third(), Fourth());
    }

    public Quad2 WithFourth(double a)
    {
        return new Quad2(First(), Second(), Third(), a);
    }

    public bool Equals(Quad2 a)
    {
        // Components are compared in the order first, third, second, fourth, and all four must be
        // near for a match.
        return GeometryExtensions.IsNear(First(), a.First()) && GeometryExtensions.IsNear(Third(), a.Third()) && GeometryExtensions.IsNear(Second(), a.Second()) && GeometryExtensions.IsNear(Fourth(), a.Fourth());
    }

    public override bool Equals(object a)
    {
        if (a is Quad2 other)
        {
            return Equals(other);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // The hash combines the exact hash of each double, in the same order that Equals uses.
        return HashCombiner.Of(First().GetHashCode(), Third().GetHashCode(), Second().GetHashCode(), Fourth().GetHashCode());
    }

    public override string ToString()
    {
        // The format string receives the components in the order first, third, second, fourth.
        return string.Format(ResourceStrings.GetString(-1864895021), new object[] { First(), Third(), Second(), Fourth() });
    }

    public static bool operator ==(Quad2 a, Quad2 b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(Quad2 a, Quad2 b)
    {
        return !(a == b);
    }

    internal BoundingBox6 ToIcp()
    {
        // Passes the components to BoundingBox6 in declaration order, unlike ToString and Equals.
        return new BoundingBox6(First(), Second(), Third(), Fourth());
    }
}
