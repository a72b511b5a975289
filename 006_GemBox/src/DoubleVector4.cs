/*
 * A value of four doubles with negation, text formatting, and conversion to a four-item PDF
 * numeric array. Its equality and hash compare each component through StopMarker.Sentinel.
 */
#region Usings

using System;
using System.Diagnostics;

#endregion

internal struct DoubleVector4 : IEquatable<DoubleVector4>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double X;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double Y;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double Z;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double W;

    public DoubleVector4(double x, double y, double z, double w)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
        this.W = w;
    }

    public double GetX()
    {
        return this.X;
    }

    public double GetY()
    {
        return this.Y;
    }

    public double GetZ()
    {
        return this.Z;
    }

    public double GetW()
    {
        return this.W;
    }

    /// <summary>
    /// When all four components compare equal to 0 under StopMarker.Sentinel, this returns null and
    /// no array is produced at all.
    /// </summary>
    internal PdfArray ToNumericArray()
    {
        if (StopMarker.Sentinel.Equals(this.X, 0) && StopMarker.Sentinel.Equals(this.Y, 0) && StopMarker.Sentinel.Equals(this.Z, 0) &&
            StopMarker.Sentinel.Equals(this.W, 0))
            return null;

        var array = PdfArray.Create(4);
        array.SetItem(0, BoundingBox2.Default, NumericObject.Create(this.X));
        array.SetItem(1, BoundingBox2.Default, NumericObject.Create(this.Y));
        array.SetItem(2, BoundingBox2.Default, NumericObject.Create(this.Z));
        array.SetItem(3, BoundingBox2.Default, NumericObject.Create(this.W));

        return array;
    }

    internal DoubleVector4 Negate()
    {
        return new DoubleVector4(-this.X, -this.Y, -this.Z, -this.W);
    }

    public override string ToString()
    {
        return StringFormatter.FormatInvariant("({0}, {1}, {2}, {3})", this.X, this.Y, this.Z, this.W);
    }

    /// <summary>
    /// Equality and GetHashCode both compare each component through StopMarker.Sentinel. Changing
    /// one without the other would break hashed lookups.
    /// </summary>
    public bool Equals(DoubleVector4 other)
    {
        return StopMarker.Sentinel.Equals(this.X, other.X) && StopMarker.Sentinel.Equals(this.Y, other.Y) &&
               StopMarker.Sentinel.Equals(this.Z, other.Z) && StopMarker.Sentinel.Equals(this.W, other.W);
    }

    public override bool Equals(object obj)
    {
        // Any other type, and null, compares unequal.
        if (obj is DoubleVector4)
        {
            var other = (DoubleVector4)obj;
            return this.Equals(other);
        }

        return false;
    }

    public override int GetHashCode()
    {
        return HashCombiner.Combine(StopMarker.Sentinel.GetHashCode(this.X), StopMarker.Sentinel.GetHashCode(this.Y),
            StopMarker.Sentinel.GetHashCode(this.Z), StopMarker.Sentinel.GetHashCode(this.W));
    }

    public static bool operator ==(DoubleVector4 left, DoubleVector4 right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(DoubleVector4 left, DoubleVector4 right)
    {
        return !(left == right);
    }
}
