/*
 * Reads a table laid out as a 16-bit count at tableStart, then that many 16-bit offsets. Each
 * offset is parsed into a TableRecord, and the records are kept in order.
 */
using System;
using System.IO;

internal sealed class ObjectTable
{
    private readonly TableRecord[] items;

    private ObjectTable(TableRecord[] scripts)
    {
        items = scripts;
    }

    public TableRecord[] GetItems()
    {
        return items;
    }

    public static ObjectTable Read(ByteReader stream, long tableStart)
    {
        stream.Seek(tableStart, SeekOrigin.Begin);
        ushort entryCount = stream.ReadUInt16();
        TableRecord[] array = new TableRecord[(int)entryCount];
        using (PooledBuffer3<ushort> readableSpan = new PooledBuffer3<ushort>(entryCount))
        {
            Span<ushort> input = readableSpan.GetSpan();
            stream.Read(input);
            for (int i = 0; i < array.Length; i++)
            {
                // Offsets are relative, so a table at 100 with offset 6 reads its record at 106.
                array[i] = TableRecord.Read(stream, tableStart + (long)input[i]);
            }

            return new ObjectTable(array);
        }
    }
}
