/// <summary>
/// Keeps an offset and a size and derives positions from the offset by integer division: 128-byte
/// blocks, 4-byte words, the preceding word and that word's byte offset. Example: offset 260 gives
/// 2, 65, 64 and 256.
/// </summary>
internal sealed class SectorPosition
{
	private int offset;
	private short size;

	internal SectorPosition(int offset, short size)
	{
		this.offset = offset;
		this.size = size;
	}

	public int GetOffset()
	{
		return this.offset;
	}

	public short GetSizeValue()
	{
		return this.size;
	}

	public int GetSectorIndex()
	{
		return this.offset / 128;
	}

	public int GetWordIndex()
	{
		return this.offset / 4;
	}

	public int GetLastWordIndex()
	{
		return this.GetWordIndex() - 1;
	}

	public int GetLastByteOffset()
	{
		return this.GetLastWordIndex() * 4;
	}
}
