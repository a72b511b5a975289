/// <summary>
/// Wraps a raw byte array; Load returns null when the reader has no matching table, and otherwise
/// reads exactly the entry's clea() byte count and then disposes the table reader.
/// </summary>
internal sealed class EmbeddedData : TableBase
{
	private readonly byte[] data;

	public EmbeddedData(byte[] data)
	{
		this.data = data;
	}

	public byte[] GetBytes()
	{
		return data;
	}

	public static EmbeddedData Load(OpenTypeReader storage)
	{
		if (!storage.TryGetTableReader(StringTable.GetLabel(-535594272), out ByteReader stream, out ItemBase2 entry))
		{
			return null;
		}
		using (stream)
		{
			return Load(stream, entry.clea());
		}
	}

	public static EmbeddedData Load(ByteReader source, uint dataSize)
	{
		return new EmbeddedData(source.ReadBytes((int)dataSize));
	}
}
