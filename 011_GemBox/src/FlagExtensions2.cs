/// <summary>
/// Tests whether every bit of b is set in a, and sets or clears b's bits in a as c says.
/// </summary>
internal static class FlagExtensions2
{
    public static bool HasFlags(this FlagSet a, FlagSet b)
    {
        return (a & b) == b;
    }

    public static FlagSet SetFlags(this FlagSet a,
        FlagSet b, bool c)
    {
        return c ? (a | b) : (a & ~b);
    }
}
