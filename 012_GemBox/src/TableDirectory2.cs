/*
 * Reads a table directory made of a 16-bit count followed by that many 16-bit offsets, each
 * relative to the directory start, and reads a Rule at each offset.
 */
using System;
using System.IO;

internal sealed class TableDirectory2
{
	private readonly Rule[] tables;

	private TableDirectory2(Rule[] tables)
	{
		this.tables = tables;
	}

	public Rule[] GetTables()
	{
		return tables;
	}

	public static TableDirectory2 Read(BigEndianReader reader, long offset)
	{
		reader.Seek(offset, SeekOrigin.Begin);
		ushort num = reader.ReadUInt16();
		// The offsets go into a pooled buffer that is disposed in finally, even if a Rule read
		// throws.
		PooledBuffer4<ushort> buffer = new PooledBuffer4<ushort>(num);
		try
		{
			Span<ushort> span = buffer.GetSpan();
			reader.ReadUInt16s(span);
			int num2 = 0;
			Rule[] array = new Rule[(int)num];
			for (num2 = 0; num2 < array.Length; num2++)
			{
				array[num2] = Rule.Read(reader, offset + span[num2]);
			}
			return new TableDirectory2(array);
		}
		finally
		{
			buffer.Dispose();
		}
	}
}
