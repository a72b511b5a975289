/// <summary>
/// Represents part of a record.
/// </summary>
internal sealed class RecordArray
{
	private readonly cmw[] items;

	private RecordArray(cmw[] items) => this.items = items;

	public cmw[] GetItems() => items;

	/// <summary>
	/// Reads an unsigned 16-bit count at offset, then that many 16-bit offsets relative to the same
	/// start. With offset 100 and offsets 4 and 20, the items are read at 104 and 120.
	/// </summary>
	public static RecordArray Read(ByteReader reader, long offset)
	{
		reader.Seek(offset, System.IO.SeekOrigin.Begin);

		ushort count = reader.ReadUInt16();
		var buffer = new PooledBuffer<ushort>(count);

		try
		{
			var offsets = buffer.GetSpan();
			reader.ReadUInt16Array(offsets);
			var records = new cmw[count];
			for (int i = 0; i < records.Length; i++)
				records[i] = cmw.aifi(reader, offset + offsets[i]);
			return new RecordArray(records);
		}
		finally
		{
			// Runs in finally, so the pooled buffer is released even when an item read throws.
			buffer.Dispose();
		}
	}
}
