internal static class FlagExtensions2
{
    public static bool IsSymbolic(this BarcodeFlags gap)
    {
        return ((gap & BarcodeFlags.Symbolic) != 0);
    }
    /// <summary>
    /// Only ORs a flag in. Neither branch clears the opposite flag, so both can end up set.
    /// </summary>
    public static BarcodeFlags WithSymbolic(this BarcodeFlags gap, bool value)
    {
        if (!value)
        {
            return (gap | BarcodeFlags.Nonsymbolic);
        }
        return (gap | BarcodeFlags.Symbolic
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
