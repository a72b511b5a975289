/// <summary>
/// Seeks to offset, reads a ushort count, then reads that many SubtableEntry records, passing each
/// one the same base offset.
/// </summary>
internal sealed class SubtableArray
{
	private readonly SubtableEntry[] subtables;

	public SubtableArray(BinaryStreamReader reader, long offset)
	{
		reader.bkpr(offset, System.IO.SeekOrigin.Begin);
		ushort num = reader.bkqc();
		subtables = new SubtableEntry[num];
		for (int i = 0; i < (int)num; i++)
		{
			GetSubtables()[i] = new SubtableEntry(reader, offset);
		}
	}

	public SubtableEntry[] GetSubtables()
	{
		return subtables;
	}
}
