/// \ingroup csharp
sealed class ResourceTable2
{
	readonly ushort count;
	readonly RecordHandlerEntry[] entries;

	ResourceTable2(ushort count, RecordHandlerEntry[] entries)
	{
		this.count = count;
		this.entries = entries;
	}

	public ushort GetCount() => this.count;
	public RecordHandlerEntry[] GetEntries() => this.entries;

	/// <summary>
	/// Seeks to offset from the stream start, then reads count and count offsets. Each entry is
	/// read at offset plus its stored value, so the stored offsets are relative to the table start.
	/// count is a ushort, which caps the table at 65535 entries.
	/// </summary>
	public static ResourceTable2 Read(ByteReader reader, long offset)
	{
		reader.lag(offset, System.IO.SeekOrigin.Begin);

		var count = reader.lar();
		var buffer = new PooledBuffer3<ushort>(count);

		try
		{
			var offsets = buffer.GetSpan();
			reader.lat(offsets);

			var entries = new RecordHandlerEntry[count];

			for (var i = 0; i < entries.Length; i++)
			{
				entries[i] = RecordHandlerEntry.azem(reader, offset + offsets[i]);
			}

			return new ResourceTable2(count, entries);
		}
		finally
		{
			buffer.Dispose();
		}
	}
}
