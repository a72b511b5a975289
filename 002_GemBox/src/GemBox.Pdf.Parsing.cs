/*
 * Reads sections at given offsets into a shared record list, using the byte order chosen at
 * construction, and remembers the last offset read. Finish hands the records to plt.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class ByteOrderStream : BinaryStreamReaderBase
{
	private ulong lastOffset;
	private readonly List<Cloneable> records = new List<Cloneable>();

	public ByteOrderStream(Stream input, ByteOrder byteOrder, MemoryPoolBase pool) : base(input, pool)
	{
		SetBigEndian(byteOrder == ByteOrder.BigEndian);
	}

	public List<Cloneable> GetRecords()
	{
		return records;
	}

	public ulong GetLastOffset()
	{
		return lastOffset;
	}

	private void SetLastOffset(ulong offset)
	{
		lastOffset = offset;
	}

	/// <summary>
	/// The 32-bit path also reads pending sections after the offset; the 64-bit path does not.
	/// </summary>
	public void WriteValue(bool is64Bit, ulong offset)
	{
		if (!is64Bit)
		{
			ReadSection(GetRecords(), (uint)offset);
			SetLastOffset(ReadUInt32());
			ReadPendingSections(GetRecords());
		}
		else
		{
			ReadCompressedSection(GetRecords(), offset);
			SetLastOffset(ReadUInt64());
		}
	}

	public void Finish()
	{
		plt(GetRecords());
	}
}
