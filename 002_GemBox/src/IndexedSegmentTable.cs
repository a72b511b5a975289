/*
 * Reads an offset-indexed table through a ByteReader. The layout is a 16-bit count, then that many
 * 16-bit offsets relative to the table start, and each offset is followed to parse one
 * LookupEntry. The result keeps the count and the parsed entries; a count of zero yields an empty
 * table.
 */
using System;
using System.IO;

internal sealed class IndexedSegmentTable
{
    private readonly ushort count;
    private readonly LookupEntry[] items;

    private IndexedSegmentTable(ushort glyphCount, LookupEntry[] glyphs)
    {
        count = glyphCount;
        items = glyphs;
    }

    public ushort GetCount()
    {
        return count;
    }

    public LookupEntry[] GetItems()
    {
        return items;
    }

    public static IndexedSegmentTable Read(ByteReader contentStream, long tableStart)
    {
        contentStream.Seek(tableStart, SeekOrigin.Begin);
        ushort entryCount = contentStream.ReadUInt16();
        LookupEntry[] array = new LookupEntry[(int)entryCount];
        // All offsets are read in one call into a pooled buffer, while the reader is still just
        // past the count. Each entry is then read at its own absolute position, tableStart plus
        // its offset.
        using (PooledBuffer3<ushort> readableSpan = new PooledBuffer3<ushort>(entryCount))
        {
            Span<ushort> input = readableSpan.GetSpan();
            contentStream.Read(input);
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = LookupEntry.Read(contentStream, tableStart + (long)input[i]);
            }

            return new IndexedSegmentTable(entryCount, array);
        }
    }
}
