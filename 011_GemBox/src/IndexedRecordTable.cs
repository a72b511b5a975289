/*
 * Reads a table at stream offset b: a uint16 header offset, a uint16 count, then count uint16
 * record offsets, all relative to b.
 */
using System;
using System.IO;

internal sealed class IndexedRecordTable
{
    private TableRecord[] records;

    private CharMapBase2? headerInfo;

    public IndexedRecordTable()
    {
    }

    public TableRecord[] Records
    {
        get => records!;
        internal set => records = value;
    }

    public CharMapBase2? GetHeaderInfo() => headerInfo;

    internal void SetHeaderInfo(CharMapBase2 value) => headerInfo = value;

    public static IndexedRecordTable Read(BinaryStreamReader a, long b)
    {
        a.Seek(b, SeekOrigin.Begin);

        ushort padding = a.ReadUInt16();
        ushort count = a.ReadUInt16();

        // The offsets live in a pooled buffer that the finally block releases, even when reading
        // throws.
        PooledBuffer2<ushort> buffer = new(count);
        try
        {
            Span<ushort> offsets = buffer.GetSpan();
            a.ReadArray(offsets);

            IndexedRecordTable r = new();
            r.SetHeaderInfo(CharMapBase2.Read(a, b + padding));
            r.Records = new TableRecord[count];

            for (int i = 0; i < r.Records.Length; i++)
            {
                // Each record is read at table start plus its offset, e.g. b 1000 and offset 24
                // gives 1024.
                r.Records[i] = TableRecord.Read(a, b + offsets[i]);
            }
            return r;
        }
        finally
        {
            buffer.Release();
        }
    }
}
