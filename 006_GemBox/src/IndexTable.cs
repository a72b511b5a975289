/*
 * Reads a tagged table, made of a format value and a counted list of unsigned 16-bit entries, from
 * a big-endian stream and exposes those values.
 */
using System;
using System.IO;

/// <summary>
/// Holds a tagged list of 16-bit entries read from a binary table.
/// </summary>
internal sealed class IndexTable
{
    private readonly uint tag;

    private readonly ushort format;

    private readonly ushort[] entries = Array.Empty<ushort>();

    private IndexTable(uint tag, ushort format, ushort[] entries)
    {
        this.tag = tag;
        this.format = format;
        this.entries = entries;
    }

    public uint GetTag()
    {
        return tag;
    }

    public ushort GetFormat()
    {
        return format;
    }

    public ushort[] GetEntries()
    {
        return entries;
    }

    public static IndexTable Read(uint tag, BigEndianReader r, long subTableStart)
    {
        // The first 16-bit value at the table start is read and discarded. The format, the count
        // and that many entries follow it.
        r.SeekTo(subTableStart, SeekOrigin.Begin);
        r.ReadUInt16Value();
        ushort format = r.ReadEnumUInt16();
        ushort count = r.ReadEnumUInt16();
        return new IndexTable(tag, format, r.ReadUInt16Array(count));
    }
}
