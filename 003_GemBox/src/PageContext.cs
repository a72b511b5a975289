/*
 * Reads, holds and writes the fixed 512-byte header at the start of a block-structured file. A
 * header comes from a stream, a block or a byte array, where LoadHeader checks the 8-byte
 * signature and reads the block size, counts and start blocks. It can also be built fresh for a
 * given block size. Callers change counts, start blocks and in-header table entries through
 * setters, and WriteHeader then stores the fields back into the header bytes and pads the output
 * to a whole block.
 */
using System;
using System.IO;
internal sealed class PageContext : Placeholder
{
	private SectorPosition blockSize;

	private int batCount;

	private int rootStartBlock;

	private int sbatStartBlock;

	private int sbatCount;

	private int xbatStartBlock;

	private int xbatCount;

	private byte[] header;

	private static LoggerBase logger = ProviderRegistry.Resolve(typeof(PageContext));

	private static byte fillByte = byte.MaxValue;

	public PageContext(Stream stream)
	{
		// Reads from the start of the stream wherever the caller left its position.
		stream.Position = 0L;
		LoadHeader(ReadHeaderBlock(stream));
		// For block sizes other than 512, the rest of the first block is read and discarded, so
		// the stream ends positioned at the start of the next block.
		if (blockSize.GetOffset() != 512)
		{
			byte[] buffer = new byte[blockSize.GetOffset() - 512];
			StreamIO.ReadFully(stream, buffer);
		}
	}

	public PageContext(Block block)
		: this(StreamIO.ReadBytes(block, 512))
	{
	}

	public PageContext(byte[] data)
	{
		try
		{
			LoadHeader(data);
		}
		catch (IOException)
		{
			throw;
		}
	}

	/// <summary>
	/// Builds a new header for the given block size. Every byte starts as fillByte (255), and the
	/// signature and fixed fields are written through helper objects built with an offset, a value
	/// and the header array. WriteHeader stores counts and start blocks the same way. Counts start
	/// at zero and each start block at -2 until callers set them.
	/// </summary>
	public PageContext(SectorPosition bigBlockSize)
	{
		blockSize = bigBlockSize;
		header = new byte[512];
		for (int i = 0; i < header.Length; i++)
		{
			header[i] = fillByte;
		}
		new ChecksumValue(0, -2226271756974174256L, header);
		new ByteSegment2(8, 0, header);
		new ByteSegment2(12, 0, header);
		new ByteSegment2(16, 0, header);
		new ByteSegment2(20, 0, header);
		new ShortField(24, 59, ref header);
		new ShortField(26, 3, ref header);
		new ShortField(28, -2, ref header);
		new ShortField(30, bigBlockSize.GetSizeValue(), ref header);
		new ByteSegment2(32, 6, header);
		new ByteSegment2(36, 0, header);
		new ByteSegment2(40, 0, header);
		new ByteSegment2(52, 0, header);
		new ByteSegment2(56, 4096, header);
		batCount = 0;
		sbatCount = 0;
		xbatCount = 0;
		rootStartBlock = -2;
		sbatStartBlock = -2;
		xbatStartBlock = -2;
	}

	/// <summary>
	/// Keeps a reference to data rather than a copy, so later SetBatEntries and WriteHeader calls
	/// change the caller's array. A signature mismatch is sorted by its first bytes: a match with
	/// FileSignatures.WordDocumentHeader and three further byte patterns each raise their own
	/// exception. Anything else raises InvalidHeaderException showing both signatures in hex.
	/// </summary>
	public void LoadHeader(byte[] data)
	{
		header = data;
		long num = LittleEndianHelper.ReadInt64(header, 0);
		if (-2226271756974174256L != num)
		{
			byte[] signature = FileSignatures.WordDocumentHeader;
			if (header[0] == signature[0] && header[1] == signature[1] && header[2] == signature[2] && header[3] == signature[3])
			{
				throw new WorkbookArgumentException(StringTable.GetLabel(-535706906));
			}
			if (header[0] == 9 && header[1] == 0 && header[2] == 4 && header[3] == 0 && header[4] == 0 && header[5] == 0 && (header[6] == 16 || header[6] == 32 || header[6] == 64) && header[7] == 0)
			{
				throw new External.NPOI.HSSF.OldExcelFormatException(StringTable.GetLabel(-535706172));
			}
			if (header[0] == 9 && header[1] == 2 && header[2] == 6 && header[3] == 0 && header[4] == 0 && header[5] == 0 && (header[6] == 16 || header[6] == 32 || header[6] == 64) && header[7] == 0)
			{
				throw new External.NPOI.HSSF.OldExcelFormatException(StringTable.GetLabel(-535706282));
			}
			if (header[0] == 9 && header[1] == 4 && header[2] == 6 && header[3] == 0 && header[4] == 0 && header[5] == 0 && (((header[6] == 16 || header[6] == 32 || header[6] == 64) && header[7] == 0) || (header[6] == 0 && header[7] == 1)))
			{
				throw new External.NPOI.HSSF.OldExcelFormatException(StringTable.GetLabel(-535706408));
			}
			throw new InvalidHeaderException(StringTable.GetLabel(-535706582) + FormatSignature(num) + StringTable.GetLabel(-535706560) + FormatSignature(-2226271756974174256L) + StringTable.GetLabel(-535706510));
		}
		// The byte at offset 30 selects the block size: 9 gives SmallBlockSize, 12 gives
		// LargeBlockSize, and any other value throws IOException naming that byte.
		if (header[30] == 9)
		{
			blockSize = FileSignatures.SmallBlockSize;
		}
		else
		{
			if (header[30] != 12)
			{
				throw new IOException(StringTable.GetLabel(-535705667) + header[30].ToString() + StringTable.GetLabel(-535705634));
			}
			blockSize = FileSignatures.LargeBlockSize;
		}
		// These offsets are the ones WriteHeader stores to, so a load followed by a write carries
		// the fields through unchanged.
		batCount = new ByteSegment2(44, header).GetCrc();
		rootStartBlock = new ByteSegment2(48, header).GetCrc();
		sbatStartBlock = new ByteSegment2(60, header).GetCrc();
		sbatCount = new ByteSegment2(64, header).GetCrc();
		xbatStartBlock = new ByteSegment2(68, header).GetCrc();
		xbatCount = new ByteSegment2(72, header).GetCrc();
	}

	/// <summary>
	/// If fewer than 512 bytes are available, throws through CreateShortReadException with the
	/// count actually read.
	/// </summary>
	private static byte[] ReadHeaderBlock(Stream stream)
	{
		byte[] array = new byte[512];
		int num = StreamIO.ReadFully(stream, array);
		if (num != 512)
		{
			throw CreateShortReadException(num, 512);
		}
		return array;
	}

	private static string FormatSignature(long value)
	{
		return new string(ByteCodec.ToHex64(value));
	}

	/// <summary>
	/// A negative count is reported as zero, and the label after the count differs when exactly one
	/// byte was read.
	/// </summary>
	private static IOException CreateShortReadException(int count, int expected)
	{
		if (count < 0)
		{
			count = 0;
		}
		string text = StringTable.GetLabel(-535606330) + ((count == 1) ? string.Empty : StringTable.GetLabel(-535622568));
		return new IOException(StringTable.GetLabel(-535705603) + count + text + StringTable.GetLabel(-535705838) + expected + StringTable.GetLabel(-535617722));
	}

	public int GetRootStartBlock()
	{
		return rootStartBlock;
	}

	public void SetRootStartBlock(int value)
	{
		rootStartBlock = value;
	}

	public int GetSbatStartBlock()
	{
		return sbatStartBlock;
	}

	public void SetSbatStartBlock(int value)
	{
		sbatStartBlock = value;
	}

	public int GetSbatCount()
	{
		return sbatCount;
	}

	public void SetSbatCount(int value)
	{
		sbatCount = value;
	}

	/// <summary>
	/// GetSbatBlockCount and SetSbatBlockCount read and write the same sbatCount field as
	/// GetSbatCount and SetSbatCount.
	/// </summary>
	public int GetSbatBlockCount()
	{
		return sbatCount;
	}

	public void SetSbatBlockCount(int value)
	{
		sbatCount = value;
	}

	public int GetBatCount()
	{
		return batCount;
	}

	public void SetBatCount(int value)
	{
		batCount = value;
	}

	/// <summary>
	/// Reads at most 109 four-byte entries from offset 76, which is all the room left in the
	/// 512-byte header (76 + 109 × 4 = 512). For batCount 3 the entries come from offsets 76, 80
	/// and 84.
	/// </summary>
	public int[] GetBatEntries()
	{
		int[] array = new int[Math.Min(batCount, 109)];
		int num = 76;
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = LittleEndianHelper.ReadInt32(header, num);
			num += 4;
		}
		return array;
	}

	/// <summary>
	/// Writes straight into header rather than into a field, filling the first min(length, 109)
	/// slots. Each remaining slot is set to -1 so entries from an earlier call do not survive, and
	/// entries past 109 are ignored.
	/// </summary>
	public void SetBatEntries(int[] entries)
	{
		int num = Math.Min(entries.Length, 109);
		int num2 = 109 - num;
		int i = 76;
		for (int j = 0; j < num; j++)
		{
			LittleEndianHelper.WriteInt32(header, i, entries[j]);
			i += 4;
		}
		for (int k = 0; k < num2; k++)
		{
			LittleEndianHelper.WriteInt32(header, i, -1);
			i += 4;
		}
	}

	public int GetXbatCount()
	{
		return xbatCount;
	}

	public void SetXbatCount(int value)
	{
		xbatCount = value;
	}

	public int GetXbatStartBlock()
	{
		return xbatStartBlock;
	}

	/// <summary>
	/// Sets the same xbatCount field as SetXbatCount.
	/// </summary>
	public void SetXbatCountDirect(int value)
	{
		xbatCount = value;
	}

	public void SetXbatStartBlock(int value)
	{
		xbatStartBlock = value;
	}

	public SectorPosition GetBlockSize()
	{
		return blockSize;
	}

	/// <summary>
	/// Counts and start blocks stay outside header until this call, so setter changes reach the
	/// output only here. Table entries from SetBatEntries are already in header. After the 512
	/// header bytes, zero bytes pad the output up to blockSize.GetOffset(), for example 3584 zeros
	/// when that value is 4096.
	/// </summary>
	public void WriteHeader(Stream stream)
	{
		try
		{
			new ByteSegment2(44, batCount, header);
			new ByteSegment2(48, rootStartBlock, header);
			new ByteSegment2(60, sbatStartBlock, header);
			new ByteSegment2(64, sbatCount, header);
			new ByteSegment2(68, xbatStartBlock, header);
			new ByteSegment2(72, xbatCount, header);
			stream.Write(header, 0, 512);
			for (int i = 512; i < blockSize.GetOffset(); i++)
			{
				stream.WriteByte(0);
			}
		}
		catch (IOException)
		{
			throw;
		}
	}
}
