/*
 * Reads a list of 16-bit offsets and loads a TableRecord at tableOffset plus each non-zero offset.
 */
#nullable enable

internal sealed class OffsetRecordList
{
	readonly TableRecord[] items;

	public OffsetRecordList(BinaryFontReader reader, ushort count, long tableOffset)
	{
		ushort[] offsets = new ushort[(int)count];
		items = new TableRecord[(int)count];

		for (int i = 0; i < count; i++)
			offsets[i] = reader.ReadOffset16();

		long savedOffset = reader.GetStream().Position;

		for (int i = 0; i < count; i++)
		{
			// A zero offset means no record, and that slot stays null.
			if (offsets[i] != 0)
				this.items[i] = TableRecord.Read(reader, tableOffset + offsets[i]);
		}

		// Returns the reader to just past the offset list so the caller can keep reading.
		reader.GetStream().Position = savedOffset;
	}

	public TableRecord[] GetItems()
	{
		return items;
	}
}
