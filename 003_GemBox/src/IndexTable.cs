/*
 * Reads two 16-bit counts at an absolute offset, then a ushort entry array and a UShortPair array,
 * and keeps both arrays as they were read.
 */
using System.IO;

internal sealed class IndexTable
{
	private readonly ushort[] indices;

	private readonly UShortPair[] blocks;

	private IndexTable(ushort[] entries, UShortPair[] shortRecordPageNumbers)
	{
		indices = entries;
		blocks = shortRecordPageNumbers;
	}

	public ushort[] GetIndices()
	{
		return indices;
	}

	public UShortPair[] GetBlocks()
	{
		return blocks;
	}

	public static IndexTable Read(ByteReader source, long shortRecordsPageOffset)
	{
		source.Seek(shortRecordsPageOffset, SeekOrigin.Begin);
		ushort entryCount = source.ReadUInt16();
		ushort pairCount = source.ReadUInt16();
		// Reads one fewer entry than the stored count, e.g. a stored 5 yields 4 indices.
		ushort[] entries = source.ReadUInt16Array(entryCount - 1);
		UShortPair[] pairs = UShortPair.ReadArray(source, pairCount);
		return new IndexTable(entries, pairs);
	}
}
