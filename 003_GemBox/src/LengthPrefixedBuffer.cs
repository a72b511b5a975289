/// <summary>
/// Reads a 4-byte little-endian length at offset followed by that many bytes; GetTotalLength
/// reports prefix plus payload, e.g. 4 + 10 = 14.
/// </summary>
internal sealed class LengthPrefixedBuffer
{
	private byte[] data;

	public LengthPrefixedBuffer(byte[] bytes, int offset)
	{
		int length = LittleEndianHelper.ReadInt32(bytes, offset);
		if (length == 0)
		{
			data = new byte[0];
			return;
		}

		data = LittleEndianHelper.ReadBytes(bytes, offset + 4, length);
	}

	public int GetTotalLength()
	{
		return 4 + data.Length;
	}
}
