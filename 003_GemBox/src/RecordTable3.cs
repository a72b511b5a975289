/*
 * Reads a table made of a 16-bit count and that many entries, each a 32-bit tag and a 16-bit
 * offset. Each record is then read at the table offset plus the entry offset, in entry order. A
 * count of zero gives an empty table.
 */
using System.IO;

internal sealed class RecordTable3
{
    private readonly Record2[] records;

    private RecordTable3(Record2[] records)
    {
        this.records = records;
    }

    public Record2[] GetRecords()
    {
        return records;
    }

    public static RecordTable3 Read(ByteReader reader, long offset)
    {
        // The table offset is absolute from the reader's start.
        reader.Seek(offset, SeekOrigin.Begin);
        ushort count = reader.ReadUInt16();
        var entries = new OffsetEntry[count];
        // All entries are read before any record, because records are read at other positions
        // within the same reader.
        for (int i = 0; i < entries.Length; i++)
        {
            uint tag = reader.ReadUInt32();
            ushort entryOffset = reader.ReadUShort();
            entries[i] = new OffsetEntry(tag, entryOffset);
        }

        var result = new Record2[count];
        for (int i = 0; i < result.Length; i++)
        {
            OffsetEntry entry = entries[i];
            // GetOffset returns the tag and GetExtent the 16-bit offset; a table at 1000 with an
            // entry offset of 20 reads its record at 1020.
            result[i] = Record2.Read(entry.GetOffset(), reader, offset + entry.GetExtent());
        }

        return new RecordTable3(result);
    }

    private readonly struct OffsetEntry
    {
        private readonly FourCharTag tag;
        private readonly ushort offset;

        public OffsetEntry(uint tag, ushort offset)
        {
            this.tag = new FourCharTag(tag);
            this.offset = offset;
        }

        public FourCharTag GetOffset()
        {
            return tag;
        }

        public ushort GetExtent()
        {
            return offset;
        }
    }
}
