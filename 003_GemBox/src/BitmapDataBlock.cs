/*
 * Holds a bitmap as three parts: a header object, an optional color table and the pixel bytes. The
 * reader consumes a leading uint32 and uses it to pick the header type. It then derives the color
 * table and pixel sizes from that header's fields and reads each part through ReadBlock. On a
 * seekable stream, ReadBlock clamps each read to the bytes that remain. WriteTo emits the parts
 * back, adding a pad byte after odd-length pixel data. ToStream instead prefixes a 14-byte file
 * header and offsets so the result can stand alone.
 */
using System;
using System.IO;
using System.Text;

[SizeAttribute(SizeIsVariable = true)]
internal sealed class BitmapDataBlock : SerializableRecord
{
	private ibw header;

	private byte[] colorTable;

	private byte[] pixelData;

	public BitmapDataBlock()
	{
	}

	public ibw GetHeader()
	{
		return header;
	}

	public void SetHeader(ibw value)
	{
		header = value;
	}

	public byte[] GetColorTable()
	{
		return colorTable;
	}

	public void SetColorTable(byte[] value)
	{
		colorTable = value;
	}

	public byte[] GetPixelData()
	{
		return pixelData;
	}

	public void SetPixelData(byte[] value)
	{
		pixelData = value;
	}

	public override int GetByteLength()
	{
		// A null color table or null pixel data counts as zero bytes, and the pad byte that
		// WriteTo may add is not included in this length.
		return GetHeader().GetByteLength() + ((GetColorTable() != null) ? GetColorTable().Length : 0) + ((GetPixelData() != null) ? GetPixelData().Length : 0);
	}

	public override void __n0901b397232aadef4b66a7a3(BinaryReader reader)
	{
		// This uint32 is consumed here, so each header's own reader starts after it. A value of 12
		// selects FileHeader3, and every other value selects jpa.
		if (reader.ReadUInt32() == 12)
		{
			FileHeader3 coreHeader = new FileHeader3();
			coreHeader.__n0901b397232aadef4b66a7a3(reader, false);
			SetHeader(coreHeader);
		}
		else
		{
			jpa infoHeader = new jpa();
			infoHeader.__n0901b397232aadef4b66a7a3(reader, false);
			SetHeader(infoHeader);
		}
		long colorTableSize = 0;
		ibw current = GetHeader();
		if (current is FileHeader3 core)
		{
			if (core.Format() <= 8)
			{
				// The table holds 1 << Format() entries of 3 bytes each, so a Format() of 8 gives
				// 256 * 3 = 768 bytes. Values above 8 leave the size at 0.
				colorTableSize = (1 << core.Format()) * 3;
			}
		}
		else if (current is jpa info)
		{
			// Bit-field compression reads a fixed 12 bytes. Otherwise a nonzero cbuc() gives 4
			// bytes per entry (16 gives 64), and failing that, a cbts() of 8 or less gives 1 <<
			// cbts() four-byte entries (4 gives 16 * 4 = 64).
			if (info.cbtu() == auf.BI_BITFIELDS)
			{
				colorTableSize = 12;
			}
			else if (info.cbuc() != 0)
			{
				colorTableSize = (long)info.cbuc() * 4;
			}
			else if (info.cbts() <= 8)
			{
				colorTableSize = (1 << info.cbts()) * 4;
			}
		}
		SetColorTable(ReadBlock(reader, colorTableSize));
		FileHeader3 coreHeader2 = GetHeader() as FileHeader3;
		if (coreHeader2 != null)
		{
			// Each row is rounded up to a multiple of 32 bits before dividing by 8. For example,
			// 10 * 1 * 24 = 240 bits becomes 271 & -32 = 256 bits, which is 32 bytes, multiplied
			// by |Count()| rows. Math.Abs keeps a negative Count() from producing a negative size.
			long size = ((long)coreHeader2.Flags() * coreHeader2.Version() * coreHeader2.Format() + 31 & -32L) / 8 * Math.Abs((long)coreHeader2.Count());
			SetPixelData(ReadBlock(reader, size));
		}
		else if (GetHeader() is jpa infoHeader2)
		{
			auf compression = infoHeader2.cbtu();
			// BI_RGB, BI_BITFIELDS and BI_CMYK use the same 32-bit row rounding as above. Any
			// other compression reads exactly cbtw() bytes.
			if (compression == auf.BI_RGB || compression == auf.BI_BITFIELDS || compression == auf.BI_CMYK)
			{
				long size = ((long)infoHeader2.cbtn() * infoHeader2.cbtr() * infoHeader2.cbts() + 31 & -32L) / 8 * Math.Abs((long)infoHeader2.cbtp());
				SetPixelData(ReadBlock(reader, size));
			}
			else
			{
				SetPixelData(ReadBlock(reader, (long)infoHeader2.cbtw()));
			}
		}
	}

	private static byte[] ReadBlock(BinaryReader reader, long count)
	{
		// Negative sizes throw. On a seekable stream the count is clamped to the bytes remaining,
		// so a header that claims more data than the stream holds yields a shorter array instead
		// of a read past the end.
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(nameof(count));
		}
		Stream stream = reader.BaseStream;
		if (stream.CanSeek)
		{
			count = Math.Min(count, Math.Max(0L, stream.Length - stream.Position));
			if (count <= int.MaxValue)
			{
				return reader.ReadBytes((int)count);
			}
		}
		// Non-seekable streams, and counts still above int.MaxValue, are copied in chunks of at
		// most 81920 bytes. An empty chunk means the stream has ended and stops the loop early.
		using (MemoryStream buffer = new MemoryStream())
		{
			while (count > 0)
			{
				byte[] chunk = reader.ReadBytes((int)Math.Min(count, 81920L));
				if (chunk.Length == 0)
				{
					break;
				}
				buffer.Write(chunk, 0, chunk.Length);
				count -= chunk.Length;
			}
			return buffer.ToArray();
		}
	}

	internal MemoryStream ToStream()
	{
		int colorTableLength = GetColorTable()?.Length ?? 0;
		int pixelDataLength = GetPixelData()?.Length ?? 0;
		// Pixel data begins after the 14 bytes written below, the header and the color table. The
		// capacity is the total length, and it is also written into the file header.
		int offset = 14 + GetHeader().GetByteLength() + colorTableLength;
		int capacity = offset + pixelDataLength;
		MemoryStream memoryStream = new MemoryStream(capacity);
		using (BinaryWriter writer = new BinaryWriter(memoryStream, Encoding.UTF8, true))
		{
			writer.Write((ushort)19778);
			writer.Write((uint)capacity);
			writer.Write((ushort)0);
			writer.Write((ushort)0);
			writer.Write((uint)offset);
			GetHeader().WriteTo(writer);
			if (colorTableLength != 0)
			{
				writer.Write(GetColorTable());
			}
			if (pixelDataLength != 0)
			{
				writer.Write(GetPixelData());
			}
		}
		memoryStream.Position = 0L;
		return memoryStream;
	}

	public override void WriteTo(BinaryWriter writer)
	{
		GetHeader().WriteTo(writer);
		if (GetColorTable() != null)
		{
			writer.Write(GetColorTable());
		}
		writer.Write(GetPixelData());
		// An odd pixel length gets one extra zero byte, so the block ends on an even byte count.
		if (GetPixelData().Length % 2 == 1)
		{
			writer.Write((byte)0);
		}
	}

	public override void AppendDebugString(StringBuilder builder)
	{
		builder.AppendLine(StringTable.GetLabel(-535790588) + GetHeader().GetTypeName());
		builder.AppendLine(StringTable.GetLabel(-535790549) + WmfRecordRegistry.DescribeBytes(GetColorTable()));
		builder.AppendLine(StringTable.GetLabel(-535790501) + WmfRecordRegistry.DescribeBytes(GetPixelData()));
	}
}
