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

	/// <summary>
	/// The first count includes a slot that is not stored, so count minus one entries are read; a
	/// zero count gives -1.
	/// </summary>
	public static IndexTable Read(ByteReader source, long shortRecordsPageOffset)
	{
		source.Seek2(shortRecordsPageOffset, SeekOrigin.Begin);
		ushort num = source.ReadUInt16();
		ushort num2 = source.ReadUInt16();
		ushort[] entries = source.ReadUInt16Array(num - 1);
		UShortPair[] entries2 = UShortPair.ReadArray(source, num2);
		return new IndexTable(entries, entries2);
	}
}
