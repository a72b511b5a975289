/// <summary>
/// Flag helpers for OptionFlags. ContainsFlags needs every mask bit set. SetFlags ORs the mask in
/// when enabled and ANDs it out otherwise.
/// </summary>
internal static class FlagExtensions
{

    public static bool ContainsFlags(this OptionFlags flags, OptionFlags mask)
    {
        return (flags & mask) == mask;
    }

    public static OptionFlags SetFlags(this OptionFlags flags, OptionFlags mask, bool enabled)
    {
        if (!enabled)
        {
            return flags & ~mask;
        }
        return flags | mask;
    }

}
