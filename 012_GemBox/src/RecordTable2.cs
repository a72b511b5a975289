/*
 * Reads a table at a stream offset. First comes a 16-bit value named format, then an entry count,
 * then that many 16-bit offsets. A header record sits at subtableOffset plus the format value, and
 * each entry sits at subtableOffset plus its own offset.
 */
using System.IO;

internal sealed class RecordTable2
{
    private Record header;

    public RecordTable2()
    {
    }

    public TableEntry[] Entries { get; internal set; }

    public Record GetHeader()
    {
        return header;
    }

    internal void SetHeader(Record value)
    {
        header = value;
    }

    public static RecordTable2 Load(BigEndianReader source, long subtableOffset)
    {
        source.Seek(subtableOffset, SeekOrigin.Begin);
        ushort format = source.ReadUInt16();

        ushort numEntries = source.ReadUInt16();

        // The offsets are read right after the count, while the reader is still in place. The
        // header and entries are then read at positions computed from subtableOffset.
        var bufferPool = new PooledBuffer4<ushort>(numEntries);
        try
        {
            var indexes = bufferPool.GetSpan();
            source.ReadUInt16Array(indexes);

            var table = new RecordTable2();
            table.SetHeader(Record.ReadRecord(source, subtableOffset + format));

            // A count of 0 yields an empty Entries array.
            var entries = table.Entries = new TableEntry[numEntries];

            for (int i = 0; i < entries.Length; i++)
            {
                entries[i] = TableEntry.Read(source, subtableOffset + indexes[i]);
            }

            return table;
        }
        finally
        {
            // Returns the pooled buffer even when a read throws.
            bufferPool.Dispose();
        }
    }
}
