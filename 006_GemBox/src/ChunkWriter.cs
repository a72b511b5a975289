/*
 * Reads an entry list and a length through the base record reader, in big- or little-endian order
 * as the settings choose. The short form reads indexed entries, a 32-bit length, then pending
 * entries; the long form reads 64-bit-counted entries and a 64-bit length.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class ChunkWriter : BinaryRecordReader
{
	private ulong length;
	private readonly List<ElementRef> entries = new List<ElementRef>();

	public ChunkWriter(Stream stream, EncoderSettings settings, MemoryPool pool) : base(stream, pool)
	{
		// Big-endian only for EncoderSettings.BigEndian; any other setting passes false.
		SetIsBigEndian(settings == EncoderSettings.BigEndian);
	}

	public List<ElementRef> GetEntries()
	{
		return entries;
	}

	public ulong GetLength()
	{
		return length;
	}

	private void SetLength(ulong value)
	{
		length = value;
	}

	public void Write(bool isLong, ulong count)
	{
		if (!isLong)
		{
			// The cast keeps only the low 32 bits of count in the short form.
			ReadIndexedEntries(GetEntries(), (uint)count);
			SetLength(ReadUInt32());
			ReadPendingEntries(GetEntries());
			return;
		}

		ReadLongIndexedEntries(GetEntries(), count);
		SetLength(ReadUInt64());
	}

	public void Finish()
	{
		apym(GetEntries());
	}
}
