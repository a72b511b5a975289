/*
 * Reads a big-endian block at a given offset: a count, a buffer size, count − 1 16-bit indices,
 * then records parsed by BranchRef.azjv.
 */
using System.IO;

internal sealed class IndexedTables
{
	// Fields
	private readonly BranchRef[] records;
	private readonly ushort[] indices;

	// Methods
	private IndexedTables(ushort[] a, BranchRef[] b)
	{
		indices = a;
		records = b;
	}

	public ushort[] GetIndices()
	{
		return indices;
	}

	public BranchRef[] GetRecords()
	{
		return records;
	}

	public static IndexedTables Read(BigEndianReader reader, long offset)
	{
		reader.SeekTo(offset, SeekOrigin.Begin);

		ushort count = reader.ReadEnumUInt16();
		ushort cbBuffer = reader.ReadEnumUInt16();
		// The index array holds one fewer value than the count, so a count of 5 reads 4 indices.
		return new IndexedTables(reader.ReadUInt16Array(count - 1), BranchRef.azjv(reader, cbBuffer));
	}
}
