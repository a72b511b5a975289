/*
 * Immutable record of a table header read by ReadHeader. The header holds a tag that must match an
 * expected resource string, a version, flags, an entry count followed by that many offsets and,
 * from version 2 on, three more 32-bit fields. The constructor stores its arguments as given and
 * the getters return them, with GetEntries handing out the array itself.
 */
using System.Collections.Generic;

internal sealed class VersionedTableHeader {
    private readonly string signature;
    private readonly ushort version;
    private readonly ushort flags;
    private readonly uint entryCount;
    private readonly uint[] entries;
    private readonly uint extendedLength;
    private readonly uint extendedOffset;
    private readonly uint extendedChecksum;

    public VersionedTableHeader(string signature, ushort version, ushort flags, uint entryCount, uint[] entries, uint extendedLength, uint extendedOffset, uint extendedChecksum) {
        this.signature = signature;
        this.version = version;
        this.flags = flags;
        this.entryCount = entryCount;
        this.entries = entries;
        this.extendedLength = extendedLength;
        this.extendedOffset = extendedOffset;
        this.extendedChecksum = extendedChecksum;
    }

    public string GetSignature() {
        return signature;
    }

    public ushort GetVersion() {
        return version;
    }

    public ushort GetFlags() {
        return flags;
    }

    public uint GetEntryCount() {
        return entryCount;
    }

    public uint[] GetEntries() {
        return entries;
    }

    public uint GetExtendedLength() {
        return extendedLength;
    }

    public uint GetExtendedOffset() {
        return extendedOffset;
    }

    public uint GetExtendedChecksum() {
        return extendedChecksum;
    }

    public static VersionedTableHeader ReadHeader(ByteReader reader) {
        string text = reader.ReadTag();
        // A tag mismatch throws LabeledText; its first argument is a resolved prefix followed by
        // the tag actually read, and its second is the expected tag.
        if (text != ResourceStrings.ResolveString(1898424892)) {
            throw new LabeledText(ResourceStrings.ResolveString(1898424887) + text, ResourceStrings.ResolveString(1898424892));
        }

        ushort version = reader.ReadUInt16();
        ushort flags = reader.ReadUInt16();
        uint entryCount = reader.ReadUInt32();
        List<uint> entryList = new List<uint>();
        // entryCount comes straight from the input and drives the loop, so entries ends with
        // exactly that many offsets in file order; a count of 0 gives an empty array.
        for (uint i = 0; i < entryCount; i++) {
            entryList.Add(reader.ReadOffset());
        }

        uint[] entries = entryList.ToArray();

        uint extendedLength = 0u;
        uint extendedOffset = 0u;
        uint extendedChecksum = 0u;
        // Versions below 2 read nothing more and keep the three extended fields at 0.
        if (version >= 2) {
            extendedLength = reader.ReadUInt32();
            extendedOffset = reader.ReadUInt32();
            extendedChecksum = reader.ReadUInt32();
        }

        return new VersionedTableHeader(text, version, flags, entryCount, entries, extendedLength, extendedOffset, extendedChecksum);
    }
}
