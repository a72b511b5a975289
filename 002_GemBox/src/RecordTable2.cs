/// <summary>
/// Seeks to `dataOffset`, reads a 16-bit record count, then reads that many `RecordEntry` items,
/// each given the glyph count and the same offset; a count of zero gives an empty array.
/// </summary>
internal sealed class RecordTable2
{
    private readonly RecordEntry[] records = default;

    public RecordTable2(ByteReader stream, long dataOffset, ushort glyphCount)
    {
        stream.Seek(dataOffset, System.IO.SeekOrigin.Begin);
        ushort nOffsets = stream.ReadUInt16();

        records = new RecordEntry[nOffsets];

        for (int i = 0; i < nOffsets; i++)
            GetRecords()[i] = new RecordEntry(stream, glyphCount, dataOffset);
    }

    public RecordEntry[] GetRecords()
    {
        return records;
    }
}
