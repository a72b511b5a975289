/*
 * Reads a table of four-byte color entries from a big-endian font stream. Entries are looked up
 * through a two-level index: the offset list gives a starting position, and an entry index moves
 * forward from it.
 */
using System.IO;

internal sealed class IndexedColorTable : IBinaryLoadable
{
    readonly ushort[] offsets;
    readonly ColorEntry[] entries;

    public IndexedColorTable(ushort[] offsets, ColorEntry[] entries)
    {
        this.entries = entries;
        this.offsets = offsets;
    }

    /// <summary>
    /// Example: if offsets[2] is 8, GetEntry(2, 3) returns entries[11]. Neither index is
    /// range-checked here.
    /// </summary>
    public ColorEntry GetEntry(int offsetIndex, int entryIndex)
    {
        return this.entries[offsets[offsetIndex] + entryIndex];
    }

    public static IndexedColorTable Load(IFontSource source)
    {
        BigEndianReader stream;
        // A missing stream yields null rather than an exception, and the reader is disposed once
        // parsing ends.
        if (!source.ExistsStream(ResourceStrings.GetString(-1865270893), out stream))
            return null;

        using (stream)
            return Load(stream);
    }

    public static IndexedColorTable Load(BigEndianReader reader)
    {
        var version = reader.ReadEnumUInt16();
        reader.ReadEnumUInt16();
        var offsetCount = reader.ReadEnumUInt16();
        var entryCount = reader.ReadEnumUInt16();

        var entriesOffset = reader.ReadUInt32Value();
        var offsets = reader.ReadUInt16Array(offsetCount);

        // Version 1 headers carry three more 32-bit fields, which are skipped here. The seek below
        // jumps to entriesOffset counted from the stream start, so entries are found whatever the
        // header length.
        if (version == 1)
        {
            reader.ReadUInt32Value();
            reader.ReadUInt32Value();
            reader.ReadUInt32Value();
        }

        reader.SeekTo(entriesOffset, SeekOrigin.Begin);
        var entries = new ColorEntry[entryCount];

        for (int i = 0; i < entryCount; i++)
            entries[i] = new ColorEntry
            (
                reader.ReadByte(),
                reader.ReadByte(),
                reader.ReadByte(),
                reader.ReadByte()
            );

        return new IndexedColorTable(offsets, entries);
    }
}
