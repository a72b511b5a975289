/// <summary>
/// Holds a chunk's raw bytes, its declared length and a trailing value. Read makes a fixed sequence
/// of calls on the RecordReader and sizes the byte buffer from ccnc's result. TryReadValue copies
/// those bytes into an OffsetWriter2, reports the trailing value as row and returns the declared
/// length.
/// </summary>
internal sealed class ChunkData : ValueReader
{
	private readonly byte[] data;

	private readonly uint dataLength;

	private readonly uint trailer;

	private ChunkData(byte[] data, uint dataLength, uint trailer)
	{
		this.data = data;
		this.dataLength = dataLength;
		this.trailer = trailer;
	}

	internal static ChunkData Read(RecordReader reader, uint dataLength, bool isUnicode)
	{
		reader.ccnb(dataLength);
		reader.ccnu(dataLength);
		reader.ccnb(0u);
		byte[] array = new byte[(int)reader.ccnc()];
		reader.ccns(array, 0, array.Length);
		reader.ccnb(0u);
		uint item = reader.ccnt(isUnicode);
		return new ChunkData(array, dataLength, item);
	}

	internal override uint TryReadValue(OffsetWriter2 writer, out uint? row)
	{
		writer.SetLength((uint)data.Length);
		writer.WriteBytes(data, 0, data.Length);
		row = trailer;
		return dataLength;
	}
}
