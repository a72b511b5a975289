internal static class FlagExtensions2
{
    public static bool IsSymbolic(this BarcodeFlags gap)
    {
        return ((gap & BarcodeFlags.Symbolic) != 0);
    }
    /// <summary>
    /// Sets one of the two flags and clears the other, so both never end up set.
    /// </summary>
    public static BarcodeFlags WithSymbolic(this BarcodeFlags gap, bool value)
    {
        if (!value)
        {
            return ((gap & ~BarcodeFlags.Symbolic) | BarcodeFlags.Nonsymbolic);
        }
        return ((gap & ~BarcodeFlags.Nonsymbolic) | BarcodeFlags.Symbolic
        );
    }
    public static bool HasAllFlags(this BarcodeFlags gap, BarcodeFlags value)
    {
        return ((gap & value) == value);
    }
    /// <summary>
    /// True when no bit of gap lies outside value. An empty gap is always a subset.
    /// </summary>
    public static bool IsSubsetOf(this BarcodeFlags gap, BarcodeFlags value)
    {
        return (((int)gap & ~(int)value) == 0);
    }
}
