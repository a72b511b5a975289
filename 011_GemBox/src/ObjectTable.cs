/*
 * Reads a table whose header is a 16-bit count followed by that many 16-bit offsets, each relative
 * to the table's own start, and loads one TableSet at each offset.
 */
using System;
using System.IO;

internal sealed class ObjectTable
{
    private readonly TableSet[] entries;

    private ObjectTable(TableSet[] entries)
    {
        this.entries = entries;
    }

    public TableSet[] GetEntries()
    {
        return entries;
    }

    public static ObjectTable Read(BinaryStreamReader reader, long offset)
    {
        reader.Seek(offset, SeekOrigin.Begin);
        int num = 0;
        ushort count = reader.ReadUInt16();
        PooledBuffer2<ushort> buffer = new PooledBuffer2<ushort>(count);
        try
        {
            Span<ushort> span = buffer.GetSpan();
            reader.ReadUInt16s(span);
            TableSet[] array = new TableSet[(int)count];
            while (num < array.Length)
            {
                // Offsets are added to the table start, so with offset 1000 and stored offsets 6
                // and 40 the sets are read at 1006 and 1040; a count of 0 gives an empty array.
                array[num] = TableSet.Read(reader, offset + span[num]);
                num++;
            }
            return new ObjectTable(array);
        }
        finally
        {
            // The pooled buffer is returned even when a read throws.
            buffer.Return();
        }
    }
}
