/*
 * Reads a table of ProgramRecord entries: a count at offset, then that many offsets relative to
 * the table start, then one record at each. A table at 100 with an entry offset of 8 gives a
 * record at 108.
 */
using System;

using System.IO;


using System.Linq.Expressions;
internal sealed class OffsetTable
{
	private readonly ushort entryCount;
	private readonly ProgramRecord[] entries;
	private OffsetTable(ushort count, ProgramRecord[] records)
	{
		entryCount = count;
		entries = records;
	}
	public ushort GetEntryCount()
	{
		return entryCount;
	}
	public ProgramRecord[] GetEntries()
	{
		return entries;
	}
	public static OffsetTable ReadFromStream(BinaryStreamReader reader, long offset)
	{
		reader.bkpr(offset, SeekOrigin.Begin);
		ushort count = reader.bkqc();
		ProgramRecord[] records;
		{
			Span<ushort> offsets;
			PooledBuffer2<ushort> buffer = new(count);
			try
			{
				offsets = buffer.auvc();
				reader.bkqe(offsets);
				records = new ProgramRecord[count];
				for (int i = 0; i < records.Length; i++)
					records[i] = ProgramRecord.adjp(reader, offset + offsets[i]);
			}
			finally
			{
				// Released in finally, so the pooled buffer is returned even when a record read
				// throws.
				buffer.auvd();
			}
		}
		return new(count, records);
	}
}
