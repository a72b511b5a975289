/*
 * Reads a subtable at offset: a leading 16-bit value of 1 hands parsing to TableFactory, and any
 * other value yields a NeverMatchRule.
 */
using System.IO;

internal static class TableReader
{
	public static LookupSubtable ReadTableOrEmpty(ByteReader input, long offset, LookupFlags flags)
	{
		input.Seek(offset, SeekOrigin.Begin);
		LookupSubtable table;
		if (input.ReadUInt16() == 1)
		{
			table = TableFactory.Create(input, offset, flags);
		}
		else
		{
			table = new NeverMatchRule();
		}
		return table;
	}
}
