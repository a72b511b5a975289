/*
 * Reads TIFF tag entries from an in-memory byte array. It checks the byte order and the magic
 * number, reads one directory of entries, and then reads a second directory that sets the table
 * offset and count.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class TiffReader : BinaryRecordReader
{
	public TiffReader(byte[] src) : this(src, null) { }

	public TiffReader(byte[] src, MemoryPool pool) : base(new MemoryStream(src ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865154765))), pool) { }

	public List<ElementRef> ReadDirectory()
	{
		var tags = new List<ElementRef>();
		// The word 18761 is made of the bytes 73,73, which TiffWriter writes as its header, and
		// selects little-endian; any other word selects big-endian. A second word other than 42
		// returns an empty list.
		SetIsBigEndian(ReadUInt16() != 18761);
		if (ReadUInt16() != 42)
			return tags;

		uint nextPointer = ReadUInt32();
		ReadIndexedEntries(tags, nextPointer);

		uint arrayPointer = ReadUInt32();
		ReadTableDirectory(arrayPointer);

		ReadPendingEntries(tags);
		apym(tags);
		return tags;
	}

	void ReadTableDirectory(uint pointer)
	{
		if (pointer == 0)
			return;

		var array = new List<ElementRef>();
		ReadIndexedEntries(array, pointer);

		foreach (ValueObjectBase item in array)
		{
			if (item == (CodeBase)CodeBase.vkm())
				SetTableOffset(((fen)(object)item).__n7f35e8794a033acd99e1836d());
			else if (item == (CodeBase)CodeBase.vkn())
				SetTableCount(((fen)(object)item).__n7f35e8794a033acd99e1836d());
		}
	}
}
