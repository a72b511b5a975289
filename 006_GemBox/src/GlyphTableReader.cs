/*
 * Decodes a packed font table directory and a packed glyph table into per-glyph decoders.
 * ReadEntries reads directory entries whose offsets run back to back from 0. ReadGlyphTable reads
 * a header of stream sizes, then contour counts, point counts and flags in sequence. It next jumps
 * to the composite stream for trailer flags and returns to the glyph stream for coordinates. Last
 * it reads a bounds bitmap with boxes and then instruction bytes. Glyphs without points get the
 * fallback decoder; the rest get a LazyValueProvider over their shape.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Numerics;

internal static partial class GlyphTableReader
{
	/// <summary>
	/// Indexed by the low six bits of an entry's flag byte; index 63 means the tag is stored
	/// inline, so only indexes 0 to 62 use this table.
	/// </summary>
	private static readonly string[] KnownTags = new string[]
	{
		ResourceStrings.GetString(-1865270855),
		ResourceStrings.GetString(-1865270888),
		ResourceStrings.GetString(-1865271283),
		ResourceStrings.GetString(-1865271225),
		ResourceStrings.GetString(-1865271220),
		ResourceStrings.GetString(-1865257806),
		ResourceStrings.GetString(-1865271149),
		ResourceStrings.GetString(-1865269651),
		ResourceStrings.GetString(-1865269624),
		ResourceStrings.GetString(-1865269507),
		ResourceStrings.GetString(-1865269629),
		ResourceStrings.GetString(-1865269602),
		ResourceStrings.GetString(-1865269534),
		ResourceStrings.GetString(-1865265008),
		ResourceStrings.GetString(-1865270144),
		ResourceStrings.GetString(-1865270027),
		ResourceStrings.GetString(-1865270022),
		ResourceStrings.GetString(-1865270033),
		ResourceStrings.GetString(-1865270060),
		ResourceStrings.GetString(-1865259453),
		ResourceStrings.GetString(-1865270055),
		ResourceStrings.GetString(-1865270066),
		ResourceStrings.GetString(-1865272525),
		ResourceStrings.GetString(-1865269596),
		ResourceStrings.GetString(-1865269591),
		ResourceStrings.GetString(-1865272520),
		ResourceStrings.GetString(-1865259369),
		ResourceStrings.GetString(-1865259331),
		ResourceStrings.GetString(-1865259358),
		ResourceStrings.GetString(-1865272531),
		ResourceStrings.GetString(-1865272558),
		ResourceStrings.GetString(-1865272569),
		ResourceStrings.GetString(-1865272564),
		ResourceStrings.GetString(-1865272463),
		ResourceStrings.GetString(-1865270866),
		ResourceStrings.GetString(-1865270893),
		ResourceStrings.GetString(-1865272474),
		ResourceStrings.GetString(-1865272469),
		ResourceStrings.GetString(-1865272496),
		ResourceStrings.GetString(-1865272507),
		ResourceStrings.GetString(-1865272502),
		ResourceStrings.GetString(-1865272385),
		ResourceStrings.GetString(-1865272412),
		ResourceStrings.GetString(-1865272407),
		ResourceStrings.GetString(-1865272418),
		ResourceStrings.GetString(-1865272445),
		ResourceStrings.GetString(-1865272440),
		ResourceStrings.GetString(-1865272323),
		ResourceStrings.GetString(-1865272350),
		ResourceStrings.GetString(-1865272361),
		ResourceStrings.GetString(-1865272356),
		ResourceStrings.GetString(-1865272383),
		ResourceStrings.GetString(-1865272778),
		ResourceStrings.GetString(-1865272773),
		ResourceStrings.GetString(-1865272800),
		ResourceStrings.GetString(-1865272811),
		ResourceStrings.GetString(-1865272806),
		ResourceStrings.GetString(-1865272817),
		ResourceStrings.GetString(-1865272716),
		ResourceStrings.GetString(-1865272711),
		ResourceStrings.GetString(-1865272722),
		ResourceStrings.GetString(-1865272749),
		ResourceStrings.GetString(-1865272744)
	};

	/// <summary>
	/// Each entry starts where the previous one ended, so offsets are relative to the start of the
	/// packed table data. A duplicate tag makes Dictionary.Add throw.
	/// </summary>
	public static ReadOnlyDictionary<string, TableRecord> ReadEntries(BigEndianReader reader, int count)
	{
		uint offset = 0u;
		Dictionary<string, TableRecord> dictionary = new Dictionary<string, TableRecord>(count);
		for (int i = 0; i < count; i++)
		{
			uint nextOffset;
			BoundedItem entry = ReadEntry(reader, offset, out nextOffset);
			offset = nextOffset;
			dictionary.Add(entry.GetTag(), (TableRecord)entry);
		}
		return new ReadOnlyDictionary<string, TableRecord>(dictionary);
	}

	public static BoundedItem ReadEntry(BigEndianReader reader, uint offset, out uint nextOffset)
	{
		// Flag byte layout: bits 0-5 pick the tag and bits 6-7 the transform version. For example,
		// 0x45 gives index 5 and version 1.
		byte flags = reader.ReadByte();
		int tagIndex = flags & 0x3F;
		string tag = ((tagIndex == 63) ? reader.ReadTag() : KnownTags[tagIndex]);
		uint options = 0u;
		byte transform = (byte)((flags >> 6) & 3);
		// The two tags tested here invert the rule: for them version 0 means transformed, while
		// for every other tag any nonzero version does. Bit 0x100 marks a transformed entry, which
		// carries a second length.
		bool isGlyphTable = tag == ResourceStrings.GetString(-1865269629) || tag == ResourceStrings.GetString(-1865269602);
		if (isGlyphTable)
		{
			if (transform == 0)
			{
				options |= 256u;
			}
		}
		else if (transform != 0)
		{
			options |= 256u;
		}
		options |= transform;
		if (!ReadBase128(reader, out var originalLength))
		{
			throw new ValidationException2(ResourceStrings.GetString(-1865272755));
		}
		uint length = originalLength;
		if ((options & 0x100) != 0)
		{
			if (!ReadBase128(reader, out length))
			{
				throw new ValidationException2(ResourceStrings.GetString(-1865272755));
			}
			// A transformed entry for the second of these tags must declare length 0.
			if (tag == ResourceStrings.GetString(-1865269602) && length > 0)
			{
				throw new ValidationException2(ResourceStrings.GetString(-1865272755));
			}
		}
		// The transformed length, when present, replaces the original one when advancing the
		// offset. Unsigned wraparound makes the sum smaller than offset, and that case is
		// rejected.
		nextOffset = offset + length;
		if (nextOffset < offset)
		{
			throw new ValidationException2(ResourceStrings.GetString(-1865272755));
		}
		return new BoundedItem(tag, 0u, offset, length);
	}

	public static InstructionDecoder[] ReadGlyphTable(BigEndianReader reader, ReadOptions fallback)
	{
		// Header: a skipped 32-bit value, the glyph count, a skipped 16-bit value, then seven
		// 32-bit stream sizes, of which the last is skipped.
		reader.ReadUInt32();
		ushort numGlyphs = reader.ReadEnumUInt16();
		reader.ReadEnumUInt16();
		uint contourStreamSize = reader.ReadUInt32();
		uint pointsStreamSize = reader.ReadUInt32();
		uint flagStreamSize = reader.ReadUInt32();
		uint glyphStreamSize = reader.ReadUInt32();
		uint compositeStreamSize = reader.ReadUInt32();
		uint bboxStreamSize = reader.ReadUInt32();
		reader.ReadUInt32();
		// The reader now sits at the contour stream. The glyph, composite and instruction stream
		// starts follow by adding sizes, with the bbox stream lying between the composite and
		// instruction streams.
		long glyphStreamStart = reader.GetStream().Position + contourStreamSize + pointsStreamSize + flagStreamSize;
		long compositeStreamStart = glyphStreamStart + glyphStreamSize;
		long instructionStreamStart = compositeStreamStart + compositeStreamSize + bboxStreamSize;
		PathShape[] shapes = new PathShape[numGlyphs];
		GlyphTableReader.GlyphSlot[] slots = new GlyphTableReader.GlyphSlot[numGlyphs];
		InstructionDecoder[] result = new InstructionDecoder[numGlyphs];
		List<ushort> composites = new List<ushort>();
		int totalContours = 0;
		for (ushort index = 0; index < numGlyphs; index++)
		{
			// A positive count is a simple glyph whose contours add to the point-count total. A
			// negative count marks a composite, and 0 an empty glyph.
			short contourCount = reader.ReadEnum16();
			slots[index] = new GlyphTableReader.GlyphSlot(index, contourCount);
			if (contourCount > 0)
			{
				totalContours += contourCount;
			}
			else if (contourCount < 0)
			{
				composites.Add(index);
			}
		}
		ushort[] pointCounts = new ushort[totalContours];
		for (int i = 0; i < totalContours; i++)
		{
			pointCounts[i] = Read255UShort(reader);
		}
		byte[] flagStream = reader.ReadBytesUpTo((int)flagStreamSize);
		using (MemoryStream compositeStream = new MemoryStream())
		{
			// Trailer flags are needed before the glyph stream is walked, because ReadSimpleGlyph
			// reads an extra size for composites that have one. The composite stream is copied
			// into its own reader so the main reader can return to the glyph stream.
			reader.GetStream().Position = compositeStreamStart;
			byte[] compositeData = reader.ReadBytesUpTo((int)compositeStreamSize);
			compositeStream.Write(compositeData, 0, compositeData.Length);
			compositeStream.Position = 0L;
			using (BigEndianReader compositeReader = new BigEndianReader(compositeStream, false))
			{
				for (ushort i = 0; i < (ushort)composites.Count; i++)
				{
					ushort glyphIndex = composites[i];
					slots[glyphIndex].HasTrailer = ReadHasTrailer(compositeReader);
				}
			}
			reader.GetStream().Position = glyphStreamStart;
		}
		int flagIndex = 0;
		int pointCountIndex = 0;
		for (int j = 0; j < slots.Length; j++)
		{
			// pointCountIndex and flagIndex are cursors shared across all glyphs, so glyphs must
			// be read in index order.
			shapes[j] = ReadSimpleGlyph(reader, ref slots[j], pointCounts, ref pointCountIndex, flagStream, ref flagIndex);
		}
		// Composites are read only after all simple glyphs, since ReadCompositeGlyph receives the
		// full shapes array.
		for (ushort i = 0; i < (ushort)composites.Count; i++)
		{
			int glyphIndex = composites[i];
			shapes[glyphIndex] = ReadCompositeGlyph(shapes, reader);
		}
		// One bit per glyph, most significant bit first, padded to 4-byte words. For example, 10
		// glyphs take 4 bytes, which expand to 32 flags; the last 22 are ignored.
		int bboxBitmapSize = (numGlyphs + 31) / 32 * 4;
		byte[] hasBounds = ExpandBits(reader.ReadBytesUpTo(bboxBitmapSize));
		// A short read yields fewer than numGlyphs bits and fails validation.
		if (hasBounds.Length < numGlyphs)
		{
			throw new ValidationException2(ResourceStrings.GetString(-1865272755));
		}
		for (ushort index = 0; index < numGlyphs; index++)
		{
			GlyphTableReader.GlyphSlot slot = slots[index];
			// Boxes follow the bitmap, one per set bit; a composite without an explicit box is
			// rejected.
			if (hasBounds[index] == 1)
			{
				shapes[index].SetBounds(BoundingBox5.Read(reader));
			}
			else if (slot.Count < 0)
			{
				throw new NotSupportedException(ResourceStrings.GetString(-1865272682));
			}
		}
		// Instruction bytes are stored back to back in glyph order, DataSize bytes per glyph.
		reader.GetStream().Position = instructionStreamStart;
		for (int k = 0; k < slots.Length; k++)
		{
			ref PathShape shape = ref shapes[k];
			GlyphTableReader.GlyphSlot slot = slots[k];
			if (slot.DataSize > 0)
			{
				shape.Payload = reader.ReadBytesUpTo(slot.DataSize);
			}
			result[k] = new LazyValueProvider(shape);
		}
		// Glyphs whose shape has no points, empty ones included, all take the same fallback
		// decoder.
		for (ushort index = 0; index < numGlyphs; index++)
		{
			if (!shapes[index].HasPoints())
			{
				result[index] = fallback;
			}
			else
			{
				result[index] = new LazyValueProvider(shapes[index]);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns an empty shape for empty and composite glyphs; for a composite it reads only the
	/// data size, and only when the glyph has a trailer. For a simple glyph it builds contour end
	/// points from consecutive point counts and decodes one flag plus its coordinate bytes per
	/// point. It then reads the glyph's data size.
	/// </summary>
	private static PathShape ReadSimpleGlyph(BigEndianReader reader, ref GlyphTableReader.GlyphSlot slot, ushort[] pointCounts, ref int pointCountIndex, byte[] flags, ref int flagIndex)
	{
		if (slot.Count == 0)
		{
			return default(PathShape);
		}
		if (slot.Count < 0)
		{
			if (slot.HasTrailer)
			{
				slot.DataSize = Read255UShort(reader);
			}
			return default(PathShape);
		}
		int contourCount = slot.Count;
		ushort[] endPoints = new ushort[contourCount];
		int pointCount = 0;
		for (int i = 0; i < contourCount; i++)
		{
			if (pointCountIndex >= pointCounts.Length)
			{
				throw new ValidationException2(ResourceStrings.GetString(-1865272755));
			}
			// Point counts accumulate into end points: counts 3 and 4 give end points 2 and 6, for
			// 7 points. Totals over 65535 cannot fit a ushort end point and are rejected.
			pointCount += pointCounts[pointCountIndex++];
			if (pointCount > ushort.MaxValue)
			{
				throw new ValidationException2(ResourceStrings.GetString(-1865272755));
			}
			endPoints[i] = (ushort)(pointCount - 1);
		}
		ContourPoint[] points = new ContourPoint[pointCount];
		int pointIndex = 0;
		int x = 0;
		int y = 0;
		for (int j = 0; j < contourCount; j++)
		{
			for (int endPoint = endPoints[j]; pointIndex <= endPoint && pointIndex < points.Length; pointIndex++)
			{
				if (flagIndex >= flags.Length)
				{
					throw new ValidationException2(ResourceStrings.GetString(-1865272755));
				}
				byte flag = flags[flagIndex++];
				// Bits 0-6 of the flag pick an encoding entry; FirstByte minus one is the number
				// of coordinate bytes that follow.
				int encodingIndex = flag & 0x7F;
				ScaleOffset encoding = EncodingTable.Entries[encodingIndex];
				byte[] data = reader.ReadBytesUpTo(encoding.FirstByte - 1);
				if (data.Length < encoding.FirstByte - 1)
				{
					throw new ValidationException2(ResourceStrings.GetString(-1865272755));
				}
				int dx;
				int dy;
				// SecondByte selects how those bytes split into x and y. For case 12, bytes 0x12
				// 0x34 0x56 give 0x123 for x and 0x456 for y before TransformX and TransformY.
				switch (encoding.SecondByte)
				{
				case 0:
					dx = 0;
					dy = encoding.TransformY(data[0]);
					break;
				case 4:
					dx = encoding.TransformX(data[0] >> 4);
					dy = encoding.TransformY(data[0] & 0xF);
					break;
				case 8:
					dx = encoding.TransformX(data[0]);
					// With SecondByte 8, a ThirdByte of 8 means a second byte carries y; otherwise
					// y stays put.
					dy = ((encoding.ThirdByte == 8) ? encoding.TransformY(data[1]) : 0);
					break;
				case 12:
					dx = encoding.TransformX((data[0] << 4) | (data[1] >> 4));
					dy = encoding.TransformY(((data[1] & 0xF) << 8) | data[2]);
					break;
				case 16:
					dx = encoding.TransformX((data[0] << 8) | data[1]);
					dy = encoding.TransformY((data[2] << 8) | data[3]);
					break;
				default:
					throw new NotSupportedException();
				}
				// Decoded values are deltas added to running x and y, which carry across contours
				// within the glyph. The second ContourPoint argument is true when flag bit 7 is
				// clear.
				points[pointIndex] = new ContourPoint(new Vector2(x += dx, y += dy), flag >> 7 == 0);
			}
		}
		slot.DataSize = Read255UShort(reader);
		return new PathShape(points, endPoints, default(BoundingBox5), Array.Empty<byte>(), false);
	}

	/// <summary>
	/// Unpacks most significant bit first, one output byte of 0 or 1 per bit: 0xA0 becomes
	/// 1,0,1,0,0,0,0,0.
	/// </summary>
	private static byte[] ExpandBits(byte[] bytes)
	{
		byte[] array = new byte[bytes.Length * 8];
		int position = 0;
		for (int i = 0; i < bytes.Length; i++)
		{
			byte b = bytes[i];
			array[position++] = (byte)((b >> 7) & 1);
			array[position++] = (byte)((b >> 6) & 1);
			array[position++] = (byte)((b >> 5) & 1);
			array[position++] = (byte)((b >> 4) & 1);
			array[position++] = (byte)((b >> 3) & 1);
			array[position++] = (byte)((b >> 2) & 1);
			array[position++] = (byte)((b >> 1) & 1);
			array[position++] = (byte)(b & 1);
		}
		return array;
	}

	/// <summary>
	/// Reads up to five bytes of seven value bits each, where a set high bit means another byte
	/// follows. It refuses a leading 0x80 byte, any value that would exceed 32 bits, and a fifth
	/// byte that still has its high bit set. For example, 0x81 0x00 gives 128.
	/// </summary>
	private static bool ReadBase128(BigEndianReader reader, out uint value)
	{
		uint accumulator = 0u;
		value = 0u;
		for (int i = 0; i < 5; i++)
		{
			byte b = reader.ReadByte();
			if (i == 0 && b == 128)
			{
				return false;
			}
			// If any of the top seven bits are set, the next shift left by seven would lose them.
			if ((accumulator & 0xFE000000u) != 0)
			{
				return false;
			}
			accumulator = (accumulator << 7) | ((uint)b & 0x7Fu);
			if ((b & 0x80u) == 0)
			{
				value = accumulator;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Codes 0-252 are the value itself. 253 introduces a big-endian 16-bit word, 255 adds 253 to
	/// the next byte, and 254 adds 506. For example, 255 then 10 gives 263.
	/// </summary>
	private static ushort Read255UShort(BigEndianReader reader)
	{
		byte code = reader.ReadByte();
		if (code == 253)
		{
			byte high = reader.ReadByte();
			byte low = reader.ReadByte();
			return (ushort)((high << 8) & 0xFF00u | ((uint)low & 0xFFu));
		}
		if (code == byte.MaxValue)
		{
			return (ushort)(reader.ReadByte() + 253);
		}
		if (code == 254)
		{
			return (ushort)(reader.ReadByte() + 506);
		}
		return code;
	}

	/// <summary>
	/// Per-glyph scratch state: Count is the stored contour count, HasTrailer comes from the
	/// composite stream, and DataSize is the number of instruction bytes read later.
	/// </summary>
	private struct GlyphSlot
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly ushort Index;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly short Count;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int DataSize;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool HasTrailer;

		public GlyphSlot(ushort index, short count)
		{
			Index = index;
			Count = count;
			DataSize = 0;
			HasTrailer = false;
		}
	}
}
