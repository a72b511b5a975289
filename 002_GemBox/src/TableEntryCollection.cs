/*
 * Parses a table beginning with a 16-bit header offset and a 16-bit entry count, then that many
 * 16-bit entry offsets, all relative to the table start. The header is read as a CharacterMapBase
 * at its offset. Each entry is a 16-bit length followed by that many raw bytes, stored in a
 * GlyphIndexBuffer.
 */
using System;
using System.IO;

internal sealed class TableEntryCollection
{
    private CharacterMapBase header;
    private GlyphIndexBuffer[] entries;

    public TableEntryCollection()
    {
    }

    public CharacterMapBase GetHeader()
    {
        return header;
    }

    internal void SetHeader(CharacterMapBase lookupList)
    {
        header = lookupList;
    }

    public GlyphIndexBuffer[] GetEntries()
    {
        return entries;
    }

    internal void SetEntries(GlyphIndexBuffer[] scripts)
    {
        entries = scripts;
    }

    public static TableEntryCollection Read(ByteReader contentStream, long tableStart)
    {
        contentStream.Seek(tableStart, SeekOrigin.Begin);
        ushort headerOffset = contentStream.ReadUInt16();
        ushort count = contentStream.ReadUInt16();
        using PooledBuffer3<ushort> readableSpan = new PooledBuffer3<ushort>(count);
        Span<ushort> span = readableSpan.GetSpan();
        contentStream.Read(span);
        TableEntryCollection collection = new TableEntryCollection();
        // The offsets are buffered first, so the header and each entry can be read by absolute
        // seeks in any order.
        collection.SetHeader(CharacterMapBase.ReadAt(contentStream, tableStart + headerOffset));
        collection.SetEntries(new GlyphIndexBuffer[(int)count]);
        for (int i = 0; i < count; i++)
        {
            // An entry at offset 40 in a table at 200 has its length read at 240 and its bytes
            // immediately after.
            contentStream.Seek(tableStart + (long)span[i], SeekOrigin.Begin);
            ushort length = contentStream.ReadUInt16();
            collection.GetEntries()[i] = new GlyphIndexBuffer { Data = contentStream.Read((int)length) };
        }

        return collection;
    }
}
