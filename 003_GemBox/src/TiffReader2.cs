/*
 * Reads the directory chain of a TIFF or BigTIFF stream. ReadEntries detects byte order from the
 * two marker bytes, reads the header for the first directory offset and the BigTIFF flag, then
 * walks the directories by following the offset each one yields. All directories are read before
 * any EntryCollection is returned, and the byte order and offset width stay available through the
 * getters afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class TiffReader2
{
	private readonly Stream stream;
	private readonly MemoryAllocator allocator;
	private ulong nextOffset;
	private ByteOrder byteOrder;
	private bool extendedOffsets;

	public TiffReader2(Stream stream, MemoryAllocator allocator)
	{
		this.stream = stream;
		this.allocator = allocator;
	}

	public ByteOrder GetByteOrder()
	{
		return byteOrder;
	}

	private void SetByteOrder(ByteOrder value)
	{
		byteOrder = value;
	}

	public bool GetExtendedOffsets()
	{
		return extendedOffsets;
	}

	private void SetExtendedOffsets(bool value)
	{
		extendedOffsets = value;
	}

	public IEnumerable<EntryCollection> ReadEntries()
	{
		SetByteOrder(ReadByteOrder(stream));
		TiffHeader header = new TiffHeader(stream, GetByteOrder());
		header.ReadHeader();
		// nextOffset carries the walk position into ReadDirectories.
		nextOffset = header.GetFirstIfdOffset();
		SetExtendedOffsets(header.IsBigTiff());
		return ReadDirectories(header.IsBigTiff());
	}

	private static ByteOrder ReadByteOrder(Stream stream)
	{
		Span<byte> marker = stackalloc byte[2];
		if (StreamHelper.Read(stream, marker) != 2)
			throw TiffErrors.InvalidHeader();

		// "II" selects little-endian and "MM" big-endian; any other pair, or fewer than two bytes,
		// is an invalid header.
		if (marker[0] == 'I' && marker[1] == 'I')
			return ByteOrder.LittleEndian;

		if (marker[0] == 'M' && marker[1] == 'M')
			return ByteOrder.BigEndian;

		throw TiffErrors.InvalidHeader();
	}

	private IEnumerable<EntryCollection> ReadDirectories(bool bigTiff)
	{
		List<EndianWriter> directories = new List<EndianWriter>();
		// The walk ends at a zero offset or at one that lies past the end of the stream.
		while (nextOffset != 0ul && nextOffset < (ulong)stream.Length)
		{
			EndianWriter directory = new EndianWriter(stream, GetByteOrder(), allocator);
			directory.WriteValue(bigTiff, nextOffset);
			if (directory.Fixups.Count > 0)
			{
				directory.Fixups.Sort((x, y) => x.Item1.CompareTo(y.Item1));
				if (directory.Fixups[0].Item1 < directory.GetChecksum())
					directory.FinishBlocks();
			}

			// Offsets must strictly increase, so a chain pointing back, for example from 500 to
			// 200, is reported through TiffErrors.Fail.
			if (nextOffset >= directory.GetChecksum() && directory.GetChecksum() != 0ul)
				TiffErrors.Fail(StringTable.GetLabel(-535585517));

			nextOffset = directory.GetChecksum();
			directories.Add(directory);
			// The directory count is capped at 65534.
			if (directories.Count >= 65534)
				TiffErrors.Fail(StringTable.GetLabel(-535585448));
		}

		List<EntryCollection> collections = new List<EntryCollection>(directories.Count);
		foreach (EndianWriter directory in directories)
		{
			// Each directory's blocks are finished before its records are wrapped into an
			// EntryCollection.
			directory.FinishBlocks();
			collections.Add(new EntryCollection(directory.GetBlocks(), directory.Records));
		}
		return collections;
	}
}
