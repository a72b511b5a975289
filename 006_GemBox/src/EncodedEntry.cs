/*
 * Immutable record of a kind, flags and a 32-bit offset, read from a big-endian source.
 */
#pragma warning disable 1591

using System.Diagnostics;

internal readonly struct EncodedEntry
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CmapPlatform kind;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort flags;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint offset;

    public EncodedEntry(CmapPlatform kind, ushort flags, uint offset)
    {
        this.kind = kind;
        this.flags = flags;
        this.offset = offset;
    }

    public CmapPlatform GetKind()
    {
        return kind;
    }

    public ushort GetFlags()
    {
        return flags;
    }

    public uint GetOffset()
    {
        return offset;
    }

    public static EncodedEntry Read(BigEndianReader reader)
    {
        // Fields are read in stored order, two 16-bit values and then a 32-bit offset, eight bytes
        // in all; the first value is cast to CmapPlatform without a range check.
        ushort kind = reader.ReadEnumUInt16();
        ushort flags = reader.ReadEnumUInt16();
        uint offset = reader.ReadUInt32Value();
        return new EncodedEntry((CmapPlatform)kind, flags, offset);
    }
}
