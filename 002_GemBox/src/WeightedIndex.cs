/// <summary>
/// Immutable pair of a ushort index and a float weight, with value equality and hashing over both
/// fields.
/// </summary>
internal readonly struct WeightedIndex : System.IEquatable<WeightedIndex>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort index;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float weight;

    public ushort Index()
    {
        return index;
    }

    public float Weight()
    {
        return weight;
    }

    public static bool operator ==(WeightedIndex left, WeightedIndex right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(WeightedIndex left, WeightedIndex right)
    {
        return !left.Equals(right);
    }

    public override bool Equals(object obj)
    {
        if (obj is WeightedIndex)
        {
            WeightedIndex other = (WeightedIndex)obj;
            return Equals(other);
        }
        return false;
    }

    public bool Equals(WeightedIndex other)
    {
        if (Index() == other.Index())
        {
            // Weights compare with float ==, so a NaN weight is never equal, not even to itself,
            // while 0 and -0 compare equal.
            return Weight() == other.Weight();
        }
        return false;
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine<ushort, float>(Index(), Weight());
    }

    public override string ToString()
    {
        // 15 and 2 are the handler's size hints for literal characters and formatted values. The
        // literal pieces themselves are fetched from ResourceStrings at run time.
        System.Runtime.CompilerServices.DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(15, 2);
        defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.ResolveString(1898409341));
        defaultInterpolatedStringHandler.AppendFormatted<ushort>(Index());
        defaultInterpolatedStringHandler.AppendLiteral(ResourceStrings.ResolveString(1898409330));
        defaultInterpolatedStringHandler.AppendFormatted<float>(Weight());
        return defaultInterpolatedStringHandler.ToStringAndClear();
    }

    public WeightedIndex(ushort index, float weight)
    {
        this.index = index;
        this.weight = weight;
    }
}
