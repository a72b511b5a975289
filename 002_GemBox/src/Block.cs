/// <summary>
/// Holds a sequence number and an unsigned checksum as a mutable value type; the getters are marked
/// readonly, so calling them on a readonly copy needs no defensive copy.
/// </summary>
internal struct Block
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int sequence;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint checksum;

    public readonly int GetSequence()
    {
        return sequence;
    }

    public void SetSequence(int value)
    {
        sequence = value;
    }

    public readonly uint GetChecksum()
    {
        return checksum;
    }

    public void SetChecksum(uint value)
    {
        checksum = value;
    }
}
