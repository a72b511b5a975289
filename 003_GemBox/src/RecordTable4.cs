/// <summary>
/// Seeks to offset, reads a 2-byte count and builds that many cnl records in order, each given the
/// format and the table offset.
/// </summary>
internal sealed class RecordTable4
{
	private readonly cnl[] records;

	public RecordTable4(ByteReader reader, ushort format, long offset)
	{
		reader.Seek(offset, System.IO.SeekOrigin.Begin);
		ushort num = reader.ReadUInt16();
		records = new cnl[(int)num];
		for (int i = 0; i < num; i++)
		{
			Records()[i] = new cnl(reader, format, offset);
		}
	}

	public cnl[] Records()
	{
		return records;
	}
}
