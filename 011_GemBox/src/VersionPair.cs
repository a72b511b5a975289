/*
 * Immutable pair of a 16-bit major and an 8-bit minor number, formatted by concatenating table
 * strings around the two numbers.
 */
using System.Diagnostics;

internal readonly struct VersionPair
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort major;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte minor;

    public VersionPair(ushort major, byte minor)
    {
        this.major = major;
        this.minor = minor;
    }

    public ushort GetMajor()
    {
        return major;
    }

    public byte GetMinor()
    {
        return minor;
    }

    public override string ToString()
    {
        return StringTable.GetString(-1060724744) + GetMajor() + StringTable.GetString(-1060724787) + GetMinor() + StringTable.GetString(-1060721481);
    }
}
