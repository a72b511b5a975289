/*
 * Reads a table that starts with a 16-bit subtable count followed by that many 16-bit offsets,
 * then parses one fho per offset. The offsets sit in a pooled buffer, and the finally block calls
 * auvd on it even when parsing throws. A count of 0 yields an empty item array.
 */
using System;
using System.IO;

internal sealed class OffsetTable3
{
    private readonly fho[] _mappingRecord;

    private OffsetTable3(fho[] mappingRecord)
    {
        _mappingRecord = mappingRecord;
    }

    public fho[] GetItems()
    {
        return _mappingRecord;
    }

    public static OffsetTable3 Read(BinaryStreamReader data, long tableOffset)
    {
        data.bkpr(tableOffset, SeekOrigin.Begin);
        ushort numSubtables = data.bkqc();
        Span<ushort> subtableOffset;
        PooledBuffer2<ushort> buffer = new PooledBuffer2<ushort>(numSubtables);
        try
        {
            subtableOffset = buffer.auvc();
            data.bkqe(subtableOffset);
            fho[] array = new fho[(int)numSubtables];
            for (int i = 0; i < array.Length; i++)
            {
                // Offsets are relative to the table start, so offset 12 in a table at 400 is read
                // at 412.
                array[i] = fho.azkq(data, tableOffset + (long)subtableOffset[i]);
            }

            return new OffsetTable3(array);
        }
        finally
        {
            buffer.auvd();
        }
    }
}
