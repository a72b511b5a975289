/*
 * Mutable three-component double vector with value equality, a component sum, a text form and
 * deconstruction. Equality compares each component through EqualityComparer<double>.Default. The
 * == and != operators route to that same check, so they agree with Equals and GetHashCode.
 */
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;
using System;

internal struct Vector3D : IEquatable<Vector3D>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double x;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double y;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double z;

    public Vector3D(double x, double y, double z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public double GetX() => this.x;

    /// <summary>
    /// As this is a struct, calling a setter on a copy, such as a value returned from a method or
    /// collection, leaves the original unchanged.
    /// </summary>
    public void SetX(double value) => this.x = value;

    public double GetY() => this.y;

    public void SetY(double value) => this.y = value;

    public double GetZ() => this.z;

    public void SetZ(double value) => this.z = value;

    public double GetComponentSum() => GetX() + GetY() + GetZ();

    /// <summary>
    /// The text is built as two resource strings, then the members, a space and a closing brace;
    /// AppendMembers returns true, so the space is appended.
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(ResourceStrings.GetString(-1865414037));

        builder.Append(ResourceStrings.GetString(-1865244562));
        if (AppendMembers(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');

        return builder.ToString();
    }

    private bool AppendMembers(StringBuilder builder)
    {
        builder.Append(ResourceStrings.GetString(-1865414078));
        // double.ToString() uses the current culture, so the decimal separator in the text varies
        // by culture.
        builder.Append(GetX().ToString());
        builder.Append(ResourceStrings.GetString(-1865413980));
        builder.Append(GetY().ToString());
        builder.Append(ResourceStrings.GetString(-1865413985));
        builder.Append(GetZ().ToString());
        builder.Append(ResourceStrings.GetString(-1865413890));
        // The sum is appended after the three components and is recomputed from the getters at
        // call time.
        builder.Append(GetComponentSum().ToString());
        return true;
    }

    public static bool operator !=(Vector3D left, Vector3D right)
    {
        return !(left == right);
    }

    public static bool operator ==(Vector3D left, Vector3D right)
    {
        return left.Equals(right);
    }

    public override int GetHashCode()
    {
        // Combines the component hashes by multiply-and-add with -1521134295, so vectors that
        // differ only in component order usually hash differently; the multiplication wraps on
        // overflow in an unchecked context.
        return ((EqualityComparer<double>.Default.GetHashCode(this.x) * -1521134295
                + EqualityComparer<double>.Default.GetHashCode(this.y)) * -1521134295
                + EqualityComparer<double>.Default.GetHashCode(this.z));
    }

    public override bool Equals(object obj)
    {
        // A null or a boxed value of another type gives false.
        return obj is Vector3D && Equals((Vector3D)obj);
    }

    public bool Equals(Vector3D other)
    {
        // double.Equals treats NaN as equal to NaN, so a vector with NaN components equals itself,
        // unlike a plain == on doubles.
        return EqualityComparer<double>.Default.Equals(this.x, other.x)
            && EqualityComparer<double>.Default.Equals(this.y, other.y)
            && EqualityComparer<double>.Default.Equals(this.z, other.z);
    }

    public void Deconstruct(out double x, out double y, out double z)
    {
        x = GetX();
        y = GetY();
        z = GetZ();
    }
}
