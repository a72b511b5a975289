/*
 * Reads a table whose start holds a count and that many 16-bit offsets, then parses one
 * OffsetRecord per offset; the pooled offset buffer is released in finally even if parsing fails.
 */
using System;
using System.IO;

sealed class RecordTable
{
    private readonly OffsetRecord[] records;

    private RecordTable(OffsetRecord[] records) => this.records = records;

    public OffsetRecord[] GetRecords() => records;

    public static RecordTable Read(ByteReader reader, long tableOffset)
    {
        reader.lag(tableOffset, SeekOrigin.Begin);

        var count = reader.lar();

        var indicesBuffer = new PooledBuffer3<ushort>(count);
        try
        {
            Span<ushort> indices = indicesBuffer.GetSpan();
            reader.lat(indices);

            var result = new OffsetRecord[count];

            for (int i = 0; i < result.Length; i++)
                result[i] = OffsetRecord.atsy(reader, tableOffset + indices[i]);

            return new RecordTable(result);
        }
        finally
        {
            indicesBuffer.Dispose();
        }
    }
}
