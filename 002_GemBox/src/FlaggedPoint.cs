/*
 * Value type that pairs a 2D vector with a boolean flag; equality, hashing and text all use both
 * members.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;

internal struct FlaggedPoint : IEquatable<FlaggedPoint>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Vector2 point;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool flag;

    public FlaggedPoint(Vector2 point, bool flag)
    {
        this.point = point;
        this.flag = flag;
    }

    public static bool operator ==(FlaggedPoint left, FlaggedPoint right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(FlaggedPoint left, FlaggedPoint right)
    {
        return !(left == right);
    }

    public override bool Equals(object obj)
    {
        if (obj is FlaggedPoint other)
            return Equals(other);
        return false;
    }

    public bool Equals(FlaggedPoint other)
    {
        // Two values are equal only when both the vector and the flag match, which the operators
        // and the object overload also rely on.
        return point.Equals(other.point) && flag == other.flag;
    }

    public override int GetHashCode()
    {
        // The hash combines the same two members that Equals compares, so equal values hash alike.
        return HashCode.Combine(point, flag);
    }

    public override string ToString()
    {
        // Formatting uses the invariant culture, so the vector's numbers do not pick up the
        // current culture's decimal separator.
        return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898427542), point, flag);
    }
}
