/*
 * Shared default lookups: TryGetFirst always yields 1, TryGetIndex yields the segment's first
 * byte, and TryGetNone always fails with -1.
 */
#nullable enable

internal class BaseLookup
{
    public static readonly BaseLookup Default = new BaseLookup();

    public virtual bool TryGetFirst(ByteSegment segment, out int value)
    {
        value = 1;
        return true;
    }

    public virtual bool TryGetIndex(ByteSegment segment, out int value)
    {
        value = segment[0];
        return true;
    }

    public virtual bool TryGetNone(ByteSegment segment, out int value)
    {
        value = -1;
        return false;
    }
}
