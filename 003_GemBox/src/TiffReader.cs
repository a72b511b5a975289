/*
 * Reads record entries from a byte buffer. The first 16-bit value sets big-endian order unless it
 * equals 18761, and a second value other than 42 yields an empty list. Then the entries at the
 * first offset are read, the next 32-bit value goes to ReadSubDirectoryOffsets, and
 * ReadPendingOffsets and bunu finish the list.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class TiffReader : BinaryRecordReader2
{
	public TiffReader(byte[] buffer) : this(buffer, null)
	{
	}

	public TiffReader(byte[] buffer, MemoryAllocator options) : base(new MemoryStream(buffer ?? throw new ArgumentNullException(StringTable.GetLabel(-535578534))), options)
	{
	}

	public List<IRecordNode> ReadEntries()
	{
		List<IRecordNode> items = new List<IRecordNode>();
		this.SetBigEndian(this.ReadUInt16() != 18761);
		if (this.ReadUInt16() != 42)
		{
			return items;
		}
		uint uint0 = this.ReadUInt32();
		this.ReadOffsetEntries(items, uint0);
		uint uint2 = this.ReadUInt32();
		ReadSubDirectoryOffsets(uint2);
		this.ReadPendingOffsets(items);
		this.bunu(items);
		return items;
	}

	/// <summary>
	/// Entries read here only set the first and second offsets from LongValue entries matching buek
	/// and buej; they are not added to the returned list.
	/// </summary>
	private void ReadSubDirectoryOffsets(uint count)
	{
		if (count == 0)
		{
			return;
		}
		List<IRecordNode> items = new List<IRecordNode>();
		this.ReadOffsetEntries(items, count);
		foreach (ComparableValue current in items)
		{
			if (current == ExifTagId.buej())
			{
				this.SetSecondOffset(((LongValue)current).__nd3bfda5b48ee5c2cd89bf8c2());
			}
			else if (current == ExifTagId.buek())
			{
				this.SetFirstOffset(((LongValue)current).__nd3bfda5b48ee5c2cd89bf8c2());
			}
		}
	}
}
