/*
 * Reads a count-prefixed array of table records that starts at the given offset.
 */
using System.IO;

internal sealed class TableRecordList
{
    private readonly TableRecord[] _records;

    public TableRecordList(ByteReader reader, ushort format, long offset)
    {
        reader.Seek(offset, SeekOrigin.Begin);
        ushort count = reader.ReadUInt16();
        _records = new TableRecord[count];
        // Each record reads from where the previous one left the reader, and each gets the same
        // format and base offset; a count of 0 gives an empty array.
        for (int i = 0; i < count; i++)
        {
            _records[i] = new TableRecord(reader, format, offset);
        }
    }

    public TableRecord[] GetRecords()
    {
        return _records;
    }
}
