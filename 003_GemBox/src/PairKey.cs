/*
 * Value-type key made of an ArrowKind and a PairTag, usable in hashed collections. Two keys are
 * equal exactly when both parts are equal. The hash combines the integer values of the same two
 * parts through HashBuilder.Combine, so it stays consistent with Equals. A default instance holds
 * the zero value of each enum.
 */
using System;
using System.Diagnostics;

internal struct PairKey : IEquatable<PairKey>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArrowKind first;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PairTag second;

    public PairKey(ArrowKind first, PairTag second)
    {
        this.first = first;
        this.second = second;
    }

    public readonly ArrowKind GetFirst()
        => first;

    public readonly PairTag GetSecond()
        => second;

    public bool Equals(PairKey other)
    {
        return ((GetFirst() == other.GetFirst())
                && (GetSecond() == other.GetSecond()));
    }

    public override bool Equals(object? obj)
    {
        return obj is PairKey other
               && Equals(other);
    }

    public override int GetHashCode()
    {
        return HashBuilder.Combine((int)GetFirst(), (int)GetSecond());
    }

    /// <summary>
    /// A null format provider means the current culture formats both parts.
    /// </summary>
    public override string ToString()
    {
        return string.Format(
           null, StringTable.GetLabel(-535383129), GetFirst(), GetSecond());
    }

    public static bool operator ==(PairKey left, PairKey right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(PairKey left, PairKey right)
    {
        // Defined through ==, so both operators always agree with Equals.
        return !(left == right);
    }
}
