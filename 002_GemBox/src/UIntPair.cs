/*
 * An immutable pair of unsigned integers with value equality.
 */
#nullable disable
internal readonly struct UIntPair : System.IEquatable<UIntPair>
{
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint first;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint second;
#nullable restore

    public UIntPair(uint part1, uint part2)
    {
        first = part1;
        second = part2;
    }

#nullable disable
    public uint GetFirst()
    {
        return first;
    }

    public uint GetSecond()
    {
        return second;
    }

    public static bool operator ==(UIntPair a, UIntPair b)
    {
        // Both operators delegate to Equals(UIntPair), so the struct is compared without boxing.
        return a.Equals(b);
    }

    public static bool operator !=(UIntPair a, UIntPair b)
    {
        return !a.Equals(b);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0055:Fix formatting", Justification = "Want to keep convention.")]
    public override bool Equals([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] object obj)
    {
        // Only a boxed UIntPair can be equal; null or any other type returns false.
        return obj is UIntPair other && Equals(other);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0055:Fix formatting", Justification = "Want to keep convention.")]
    public bool Equals(UIntPair other)
    {
        // The pair is ordered: (1, 2) and (2, 1) are not equal.
        return
            GetFirst() == other.GetFirst() &&
            GetSecond() == other.GetSecond();
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0055:Fix formatting", Justification = "Want to keep convention.")]
    public override int GetHashCode()
    {
        // XOR of the two halves, so swapped pairs collide. For example, (1, 2) and (2, 1) both
        // hash to 3, and any pair (n, n) hashes to 0. The cast reinterprets the unsigned result,
        // so values of 0x80000000 and above become negative hashes.
        return (int)(GetFirst() ^ GetSecond());
    }

    public override string ToString()
    {
        return $"{GetFirst()} 0x{GetSecond()}";
    }
#nullable restore
}
