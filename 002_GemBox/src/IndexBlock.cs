/*
 * Seeks the reader to an absolute offset, reads a 16-bit count, and stores the ushort array that
 * lat returns for that count.
 */
using System.IO;

internal sealed class IndexBlock
{
	private ushort[] indices;

	public IndexBlock()
	{
	}

	public ushort[] GetIndices()
	{
		return indices;
	}

	internal void SetIndices(ushort[] value)
	{
		indices = value;
	}

	public static IndexBlock Read(ByteReader reader, long offset)
	{
		reader.lag(offset, SeekOrigin.Begin);
		ushort count = reader.lar();
		IndexBlock block = new IndexBlock();
		block.SetIndices(reader.lat(count));
		return block;
	}
}
