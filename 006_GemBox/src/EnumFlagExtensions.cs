/// <summary>
/// Bit helpers for DocumentStyleElements: HasAllFlags requires every bit of flag to be set, and
/// SetFlag returns flags with those bits set or cleared.
/// </summary>
internal static class EnumFlagExtensions
{
    public static bool HasAllFlags(this DocumentStyleElements flags, DocumentStyleElements flag)
    {
        return (flags & flag) == flag;
    }

    public static DocumentStyleElements SetFlag(this DocumentStyleElements flags, DocumentStyleElements flag, bool value)
    {
        return value ? flags | flag : flags & ~flag;
    }
}
