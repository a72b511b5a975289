/*
 * Decodes a compact font container: a table directory with packed tags and lengths, and a
 * transformed glyph table split into separate streams for contour counts, point counts, flags,
 * coordinates, composite data, bounds and instructions. ReadDictionary walks directory entries,
 * giving each one an offset equal to the running sum of earlier lengths. ReadGlyphTable reads a
 * stream header, visits the streams in a fixed order while seeking between them, and rebuilds one
 * outline per glyph. The shared cursors pointIndex and flagIndex run through ReadGlyphOutline, so
 * glyphs must be decoded strictly in index order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

internal static partial class FontTableReader
{
	/// <summary>
	/// The low six bits of an entry's flag byte index this table; index 63 means an explicit tag
	/// string follows, so the array holds exactly 63 entries (0..62).
	/// </summary>
	private static readonly string[] KnownTableTags = new string[63]
	{
		ResourceStrings.ResolveString(1898426635),
		ResourceStrings.ResolveString(1898426660),
		ResourceStrings.ResolveString(1898426847),
		ResourceStrings.ResolveString(1898426853),
		ResourceStrings.ResolveString(1898427928),
		ResourceStrings.ResolveString(1898439842),
		ResourceStrings.ResolveString(1898427953),
		ResourceStrings.ResolveString(1898428415),
		ResourceStrings.ResolveString(1898427476),
		ResourceStrings.ResolveString(1898427471),
		ResourceStrings.ResolveString(1898427425),
		ResourceStrings.ResolveString(1898427438),
		ResourceStrings.ResolveString(1898427458),
		ResourceStrings.ResolveString(1898416299),
		ResourceStrings.ResolveString(1898424912),
		ResourceStrings.ResolveString(1898424907),
		ResourceStrings.ResolveString(1898424958),
		ResourceStrings.ResolveString(1898424945),
		ResourceStrings.ResolveString(1898424932),
		ResourceStrings.ResolveString(1898421833),
		ResourceStrings.ResolveString(1898424991),
		ResourceStrings.ResolveString(1898424978),
		ResourceStrings.ResolveString(1898424965),
		ResourceStrings.ResolveString(1898427392),
		ResourceStrings.ResolveString(1898427451),
		ResourceStrings.ResolveString(1898425016),
		ResourceStrings.ResolveString(1898421917),
		ResourceStrings.ResolveString(1898421879),
		ResourceStrings.ResolveString(1898421866),
		ResourceStrings.ResolveString(1898425011),
		ResourceStrings.ResolveString(1898424998),
		ResourceStrings.ResolveString(1898425049),
		ResourceStrings.ResolveString(1898425036),
		ResourceStrings.ResolveString(1898425031),
		ResourceStrings.ResolveString(1898426686),
		ResourceStrings.ResolveString(1898426673),
		ResourceStrings.ResolveString(1898425082),
		ResourceStrings.ResolveString(1898425069),
		ResourceStrings.ResolveString(1898425056),
		ResourceStrings.ResolveString(1898425115),
		ResourceStrings.ResolveString(1898425102),
		ResourceStrings.ResolveString(1898425089),
		ResourceStrings.ResolveString(1898425140),
		ResourceStrings.ResolveString(1898425135),
		ResourceStrings.ResolveString(1898425122),
		ResourceStrings.ResolveString(1898425173),
		ResourceStrings.ResolveString(1898425160),
		ResourceStrings.ResolveString(1898425155),
		ResourceStrings.ResolveString(1898425206),
		ResourceStrings.ResolveString(1898425193),
		ResourceStrings.ResolveString(1898425244),
		ResourceStrings.ResolveString(1898425239),
		ResourceStrings.ResolveString(1898425226),
		ResourceStrings.ResolveString(1898425277),
		ResourceStrings.ResolveString(1898425264),
		ResourceStrings.ResolveString(1898425259),
		ResourceStrings.ResolveString(1898425310),
		ResourceStrings.ResolveString(1898425297),
		ResourceStrings.ResolveString(1898425284),
		ResourceStrings.ResolveString(1898425343),
		ResourceStrings.ResolveString(1898425330),
		ResourceStrings.ResolveString(1898425317),
		ResourceStrings.ResolveString(1898424344)
	};

	/// <summary>
	/// Offsets start at zero and accumulate through ReadEntry's out parameter, so entry N sits at
	/// the sum of the lengths of entries 0..N-1. A repeated name makes Dictionary.Add throw.
	/// </summary>
	public static ReadOnlyDictionary<string, ObjectEntry> ReadDictionary(ByteReader reader, int count)
	{
		uint offset = 0u;
		Dictionary<string, ObjectEntry> dictionary = new Dictionary<string, ObjectEntry>(count);
		for (int i = 0; i < count; i++)
		{
			VersionedResource entry = ReadEntry(reader, offset, out offset);
			dictionary.Add(entry.GetName(), (ObjectEntry)entry);
		}
		return new ReadOnlyDictionary<string, ObjectEntry>(dictionary);
	}

	public static VersionedResource ReadEntry(ByteReader reader, uint offset, out uint nextOffset)
	{
		// Flag byte layout: bits 0-5 select the tag and bits 6-7 hold the transform version, e.g.
		// 0x4A gives tag index 10 and version 1.
		byte flags = reader.lah();
		int tagIndex = flags & 0x3F;
		string tag = ((tagIndex == 63) ? reader.lbd() : KnownTableTags[tagIndex]);
		uint transformFlags = 0u;
		byte transformVersion = (byte)((uint)(flags >> 6) & 3u);
		bool invertedTransform;
		// Tags equal to KnownTableTags[10] or [11] use inverted rules: version 0 means
		// transformed. Every other tag is transformed for any non-zero version.
		if (tag != ResourceStrings.ResolveString(1898427425) && tag != ResourceStrings.ResolveString(1898427438))
		{
			invertedTransform = false;
		}
		else
		{
			invertedTransform = true;
		}
		if (invertedTransform)
		{
			if (transformVersion == 0)
			{
				transformFlags |= 0x100u;
			}
		}
		else if (transformVersion != 0)
		{
			transformFlags |= 0x100u;
		}
		// Bit 0x100 marks a transformed entry and the low bits keep the raw version; only the
		// 0x100 bit is tested below.
		transformFlags |= transformVersion;
		// The first length is always read. A transformed entry carries a second length that
		// replaces it, so offsets advance by the transformed size.
		if (!ReadUIntBase128(reader, out var originalLength))
		{
			throw new FontFormatException(ResourceStrings.ResolveString(1898424339));
		}
		uint length = originalLength;
		if ((transformFlags & 0x100) != 0)
		{
			if (!ReadUIntBase128(reader, out length))
			{
				throw new FontFormatException(ResourceStrings.ResolveString(1898424339));
			}
			// A transformed entry tagged KnownTableTags[11] must declare a zero transform length;
			// any other value is rejected.
			if (tag == ResourceStrings.ResolveString(1898427438) && length > 0)
			{
				throw new FontFormatException(ResourceStrings.ResolveString(1898424339));
			}
		}
		// Detects uint wraparound: an overflowing sum ends up smaller than offset, e.g. 0xFFFFFFF0
		// + 0x20 = 0x10.
		nextOffset = offset + length;
		if (nextOffset < offset)
		{
			throw new FontFormatException(ResourceStrings.ResolveString(1898424339));
		}
		return new VersionedResource(tag, 0u, offset, length);
	}

	/// <summary>
	/// The reader must sit at the header of the transformed glyph table. Stream sizes from the
	/// header fix the absolute start of each later stream, and the reader is repositioned among
	/// them. Glyphs whose outline ends up with no items get the shared fallback factory.
	/// </summary>
	public static RecordFactory2[] ReadGlyphTable(ByteReader reader, LazyPageSource fallback)
	{
		// The leading uint, the ushort after the glyph count and the uint after the bounds size
		// are read only to move past them.
		reader.laz();
		ushort glyphCount = reader.lar();
		reader.lar();
		uint contourStreamSize = reader.laz();
		uint pointsStreamSize = reader.laz();
		uint flagStreamSize = reader.laz();
		uint glyphStreamSize = reader.laz();
		uint compositeStreamSize = reader.laz();
		uint boundsStreamSize = reader.laz();
		reader.laz();
		// After the header the reader sits at the contour stream. The glyph stream follows the
		// contour, point and flag streams, then composite data, and the instructions come after
		// composite and bounds.
		long glyphStreamStart = reader.laf().Position + contourStreamSize + pointsStreamSize + flagStreamSize;
		long compositeStreamStart = glyphStreamStart + glyphStreamSize;
		long instructionStreamStart = compositeStreamStart + compositeStreamSize + boundsStreamSize;
		// Flag and composite sizes are later cast to int, so larger values are rejected, and the
		// instruction stream must start inside the input.
		if (flagStreamSize > int.MaxValue || compositeStreamSize > int.MaxValue || instructionStreamStart > reader.laf().Length)
		{
			throw new FontFormatException(ResourceStrings.ResolveString(1898424339));
		}
		PathData[] paths = new PathData[glyphCount];
		GlyphRecord[] records = new GlyphRecord[glyphCount];
		RecordFactory2[] result = new RecordFactory2[glyphCount];
		List<ushort> compositeGlyphs = new List<ushort>();
		int totalContours = 0;
		// Contour stream: one signed count per glyph. Zero means empty, a positive count means a
		// simple glyph, and a negative count means a composite glyph.
		for (ushort glyph = 0; glyph < glyphCount; glyph++)
		{
			short contourCount = reader.lak();
			records[glyph] = new GlyphRecord(glyph, contourCount);
			if (contourCount > 0)
			{
				totalContours += contourCount;
			}
			else if (contourCount < 0)
			{
				compositeGlyphs.Add(glyph);
			}
		}
		// Each contour's point count takes at least one byte, so more contours than point-stream
		// bytes cannot be valid.
		if (totalContours > pointsStreamSize)
		{
			throw new FontFormatException(ResourceStrings.ResolveString(1898424339));
		}
		ushort[] pointCounts = new ushort[totalContours];
		for (int i = 0; i < totalContours; i++)
		{
			pointCounts[i] = Read255UShort(reader);
		}
		// The whole flag stream is loaded at once; ReadGlyphOutline consumes it through the shared
		// flagIndex cursor.
		byte[] flags = reader.lbb((int)flagStreamSize);
		MemoryStream compositeStream = new MemoryStream();
		try
		{
			// Jumps ahead to the composite stream and copies it into its own buffer. bdhd then
			// scans each composite glyph to set HasSupplement, and the reader returns to the glyph
			// stream for simple glyphs.
			reader.laf().Position = compositeStreamStart;
			compositeStream.Write(reader.lbb((int)compositeStreamSize), 0, (int)compositeStreamSize);
			compositeStream.Position = 0L;
			ByteReader compositeReader = new ByteReader(compositeStream, false);
			try
			{
				for (ushort index = 0; index < compositeGlyphs.Count; index = (ushort)(index + 1))
				{
					ushort glyph = compositeGlyphs[index];
					records[glyph].HasSupplement = bdhd(compositeReader);
				}
			}
			finally
			{
				((System.IDisposable)compositeReader)?.Dispose();
			}
			reader.laf().Position = glyphStreamStart;
		}
		finally
		{
			((System.IDisposable)compositeStream)?.Dispose();
		}
		int flagIndex = 0;
		int pointIndex = 0;
		// First pass in glyph order: simple glyphs consume point counts, flags and coordinate
		// bytes; composites only read an instruction length when HasSupplement is set.
		for (int j = 0; j < records.Length; j++)
		{
			paths[j] = ReadGlyphOutline(reader, ref records[j], pointCounts, ref pointIndex, flags, ref flagIndex);
		}
		// Composite outlines are built only after every simple outline exists, since bdhe receives
		// the whole paths array and reads from where the simple glyph data ended.
		for (ushort index = 0; index < compositeGlyphs.Count; index = (ushort)(index + 1))
		{
			int glyph = compositeGlyphs[index];
			paths[glyph] = bdhe(paths, reader);
		}
		// One bit per glyph, rounded up to whole 32-bit words: 40 glyphs give (40+31)/32*4 = 8
		// bytes. Explicit bounds records follow the bitmap.
		int bitmapLength = (glyphCount + 31) / 32 * 4;
		byte[] hasBounds = ExpandBits(reader.lbb(bitmapLength));
		for (ushort glyph = 0; glyph < glyphCount; glyph = (ushort)(glyph + 1))
		{
			GlyphRecord record = records[glyph];
			// Flagged glyphs take an explicit box. A composite glyph without one is rejected
			// because no box is computed for it here.
			if (hasBounds[glyph] == 1)
			{
				paths[glyph].SetTransform(BoundingBox.FromStream(reader));
			}
			else if (record.ContourCount < 0)
			{
				throw new System.NotSupportedException(ResourceStrings.ResolveString(1898424362));
			}
		}
		// Instruction bytes are taken in glyph order, using the DataLength values collected in the
		// first pass.
		reader.laf().Position = instructionStreamStart;
		for (int k = 0; k < records.Length; k++)
		{
			ref PathData path = ref paths[k];
			GlyphRecord record = records[k];
			if (record.DataLength > 0)
			{
				path.Payload = reader.lbb(record.DataLength);
			}
			result[k] = new ValueInitializer(path);
		}
		// This loop overwrites every entry set just above, using the fallback for each glyph whose
		// path has no items.
		for (ushort glyph = 0; glyph < glyphCount; glyph = (ushort)(glyph + 1))
		{
			if (!paths[glyph].HasItems())
			{
				result[glyph] = fallback;
			}
			else
			{
				result[glyph] = new ValueInitializer(paths[glyph]);
			}
		}
		return result;
	}

	/// <summary>
	/// Decodes one glyph. Empty glyphs return a default PathData, and composites also return
	/// default after reading their instruction length when flagged. Simple glyphs take one point
	/// count per contour at pointIndex, then one flag and one coordinate chunk per point, advancing
	/// both shared cursors.
	/// </summary>
	private static PathData ReadGlyphOutline(ByteReader reader, ref GlyphRecord record, ushort[] pointCounts, ref int pointIndex, byte[] flags, ref int flagIndex)
	{
		if (record.ContourCount == 0)
		{
			return default(PathData);
		}
		if (record.ContourCount < 0)
		{
			if (record.HasSupplement)
			{
				record.DataLength = Read255UShort(reader);
			}
			return default(PathData);
		}
		int x = 0;
		int y = 0;
		int contourCount = record.ContourCount;
		ushort[] contourEnds = new ushort[contourCount];
		ushort pointCount = 0;
		for (ushort contour = 0; contour < contourCount; contour = (ushort)(contour + 1))
		{
			// contourEnds stores the last point index of each contour: counts 3 and 4 give ends 2
			// and 6, for 7 points in all.
			ushort contourPoints = pointCounts[pointIndex++];
			// The sum is checked in int before the narrowing add, so the total point count must
			// fit a ushort.
			if (pointCount + contourPoints > ushort.MaxValue)
			{
				throw new FontFormatException(ResourceStrings.ResolveString(1898424339));
			}
			pointCount += contourPoints;
			contourEnds[contour] = (ushort)(pointCount - 1);
		}
		FlaggedPoint[] points = new FlaggedPoint[pointCount];
		int point = 0;
		for (int i = 0; i < contourCount; i++)
		{
			for (int contourEnd = contourEnds[i]; point <= contourEnd; point++)
			{
				if (point >= points.Length || flagIndex >= flags.Length)
				{
					throw new FontFormatException(ResourceStrings.ResolveString(1898424339));
				}
				byte flag = flags[flagIndex++];
				// The low seven bits pick an entry in EncodingTable.aeas. A clear top bit sets
				// FlaggedPoint's boolean to true.
				int tripletIndex = flag & 0x7F;
				GlyphMetrics metrics = EncodingTable.aeas[tripletIndex];
				// Reads udu minus one bytes. udv picks how they split into X and Y fields; for 4,
				// the high nibble goes to ueb and the low nibble to uec.
				byte[] data = reader.lbb((int)metrics.udu - 1);
				int deltaX;
				int deltaY;
				switch (metrics.udv)
				{
				case 0:
					deltaX = 0;
					deltaY = metrics.uec(data[0]);
					break;
				case 4:
					deltaX = metrics.ueb(data[0] >> 4);
					deltaY = metrics.uec(data[0] & 0xF);
					break;
				case 8:
					deltaX = metrics.ueb(data[0]);
					deltaY = ((metrics.udw == 8) ? metrics.uec(data[1]) : 0);
					break;
				case 12:
					deltaX = metrics.ueb(data[0] << 4 | (data[1] >> 4));
					deltaY = metrics.uec((data[1] & 0xF) << 8 | data[2]);
					break;
				case 16:
					deltaX = metrics.ueb(data[0] << 8 | data[1]);
					deltaY = metrics.uec(data[2] << 8 | data[3]);
					break;
				default:
					throw new System.NotSupportedException();
				}
				// Values are deltas: x and y keep accumulating across every point of the glyph,
				// contour boundaries included.
				points[point] = new FlaggedPoint(new System.Numerics.Vector2(x += deltaX, y += deltaY), flag >> 7 == 0);
			}
		}
		// After the points comes this glyph's instruction length, which the instruction pass uses
		// to take the right number of bytes.
		record.DataLength = Read255UShort(reader);
		// Bounds stay default here and are set later from the bounds stream.
		return new PathData(points, contourEnds, default(BoundingBox), System.ReadOnlyMemory<byte>.Empty, false);
	}

	/// <summary>
	/// Unpacks bits most-significant first into one byte each: 0xA0 becomes 1,0,1,0,0,0,0,0.
	/// </summary>
	private static byte[] ExpandBits(byte[] packed)
	{
		byte[] bits = new byte[packed.Length * 8];
		int index = 0;
		for (int i = 0; i < packed.Length; i++)
		{
			byte value = packed[i];
			bits[index++] = (byte)((uint)(value >> 7) & 1u);
			bits[index++] = (byte)((uint)(value >> 6) & 1u);
			bits[index++] = (byte)((uint)(value >> 5) & 1u);
			bits[index++] = (byte)((uint)(value >> 4) & 1u);
			bits[index++] = (byte)((uint)(value >> 3) & 1u);
			bits[index++] = (byte)((uint)(value >> 2) & 1u);
			bits[index++] = (byte)((uint)(value >> 1) & 1u);
			bits[index++] = (byte)(value & 1u);
		}
		return bits;
	}

	/// <summary>
	/// Big-endian groups of seven bits, at most five bytes, where a set top bit means another byte
	/// follows. Returns false on a leading 0x80, on overflow past 32 bits, or when five bytes all
	/// continue. Example: 0x81 0x00 gives (1&lt;&lt;7)|0 = 128.
	/// </summary>
	private static bool ReadUIntBase128(ByteReader reader, out uint value)
	{
		uint accumulator = 0u;
		value = 0u;
		for (int i = 0; i < 5; i++)
		{
			byte data = reader.lah();
			if (i == 0 && data == 128)
			{
				return false;
			}
			// If any of the top seven bits are set, the next seven-bit shift would push them out
			// of 32 bits.
			if ((accumulator & 0xFE000000L) != 0)
			{
				return false;
			}
			accumulator = (accumulator << 7) | (uint)(data & 0x7F);
			if ((data & 0x80) == 0)
			{
				value = accumulator;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A byte below 253 is the value itself. 253 prefixes a big-endian 16-bit value, 255 adds 253
	/// to the next byte and 254 adds 506. So 255,10 gives 263 and 254,10 gives 516.
	/// </summary>
	private static ushort Read255UShort(ByteReader reader)
	{
		byte code = reader.lah();
		if (code == 253)
		{
			int high = (reader.lah() << 8) & 0xFF00;
			int low = reader.lah();
			return (ushort)(high | (low & 0xFF));
		}
		if (code == 255)
		{
			return (ushort)(reader.lah() + 253);
		}
		if (code == 254)
		{
			return (ushort)(reader.lah() + 506);
		}
		return code;
	}

	/// <summary>
	/// Per-glyph scratch data filled in stages: contour count from the contour stream,
	/// HasSupplement from the composite scan, then DataLength for the instruction pass. It is a
	/// mutable struct, so it is updated through the array element or by ref; a copy loses changes.
	/// </summary>
	private struct GlyphRecord
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly ushort GlyphIndex;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly short ContourCount;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public int DataLength;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public bool HasSupplement;

		public GlyphRecord(ushort glyphIndex, short contourCount)
		{
			GlyphIndex = glyphIndex;
			ContourCount = contourCount;
			DataLength = 0;
			HasSupplement = false;
		}
	}
}
