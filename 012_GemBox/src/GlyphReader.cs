/*
 * Parses a font's table directory and a packed glyph-outline table from a big-endian stream.
 * ReadGlyphMap walks the directory entries and gives each table a running offset equal to the sum
 * of the lengths before it. ReadGlyphs reads a header of sub-stream sizes and then reads those
 * sub-streams in a fixed order: contour counts, per-contour point counts, point flags, composite
 * payload flags, glyph coordinates, an explicit-bounds bitmap with its bounds, and instruction
 * bytes. Simple glyphs advance shared indices into the point-count and flag arrays, so they must
 * be decoded in glyph order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Numerics;
using System.IO;

internal static partial class GlyphReader
{
	/// <summary>
	/// Holds 63 entries, indices 0 to 62, so a 6-bit tag index of 63 is free to mean that an
	/// explicit tag string follows.
	/// </summary>
	private static readonly string[] KnownNames = new string[]
	{
		StringResources.GetString(1104315351), StringResources.GetString(1104315382), StringResources.GetString(1104315259), StringResources.GetString(1104314545),
		StringResources.GetString(1104314554), StringResources.GetString(1104342652), StringResources.GetString(1104314573), StringResources.GetString(1104322203),
		StringResources.GetString(1104322278), StringResources.GetString(1104322283), StringResources.GetString(1104322301), StringResources.GetString(1104322248),
		StringResources.GetString(1104322076), StringResources.GetString(1104345719), StringResources.GetString(1104321762), StringResources.GetString(1104321559),
		StringResources.GetString(1104321560), StringResources.GetString(1104321549), StringResources.GetString(1104321590), StringResources.GetString(1104341013),
		StringResources.GetString(1104321595), StringResources.GetString(1104321580), StringResources.GetString(1104321617), StringResources.GetString(1104322258),
		StringResources.GetString(1104322247), StringResources.GetString(1104321626), StringResources.GetString(1104341049), StringResources.GetString(1104340995),
		StringResources.GetString(1104341044), StringResources.GetString(1104321615), StringResources.GetString(1104321648), StringResources.GetString(1104321637),
		StringResources.GetString(1104321646), StringResources.GetString(1104321939), StringResources.GetString(1104315352), StringResources.GetString(1104315341),
		StringResources.GetString(1104321924), StringResources.GetString(1104321929), StringResources.GetString(1104321970), StringResources.GetString(1104321959),
		StringResources.GetString(1104321960), StringResources.GetString(1104322013), StringResources.GetString(1104321990), StringResources.GetString(1104321995),
		StringResources.GetString(1104322044), StringResources.GetString(1104322017), StringResources.GetString(1104322026), StringResources.GetString(1104321823),
		StringResources.GetString(1104321792), StringResources.GetString(1104321845), StringResources.GetString(1104321854), StringResources.GetString(1104321827),
		StringResources.GetString(1104321876), StringResources.GetString(1104321881), StringResources.GetString(1104321858), StringResources.GetString(1104321911),
		StringResources.GetString(1104321912), StringResources.GetString(1104321901), StringResources.GetString(1104321174), StringResources.GetString(1104321179),
		StringResources.GetString(1104321164), StringResources.GetString(1104321201), StringResources.GetString(1104321210)
	};

	/// <summary>
	/// Offsets start at 0 and each entry begins where the previous one ended, so lengths 100 and 40
	/// give offsets 0 and 100. Dictionary.Add throws on a repeated key, which aborts the whole
	/// read.
	/// </summary>
	public static ReadOnlyDictionary<string, TableRecord2> ReadGlyphMap(BigEndianReader reader, int count)
	{
		uint ptr = 0;
		Dictionary<string, TableRecord2> dictionary = new Dictionary<string, TableRecord2>(count);
		for (int i = 0; i < count; i++)
		{
			GlyphInfo2 info = GlyphReader.ReadGlyphEntry(reader, ptr, out ptr);
			dictionary.Add(info.gav(), info);
		}
		return new ReadOnlyDictionary<string, TableRecord2>(dictionary);
	}

	public static GlyphInfo2 ReadGlyphEntry(BigEndianReader reader, uint trunAbs, out uint nextTrunAbs)
	{
		// The low six bits of the flag byte pick a tag or escape to a string, and the top two bits
		// give a version that decides whether a second length follows.
		byte b = reader.anfp();
		int num = (int)(b & 63);
		string tag = ((num == 63) ? reader.angl() : GlyphReader.KnownNames[num]);
		uint num2 = 0u;
		int num3 = (int)(b >> 6 & 3);
		// For the tags at KnownNames indices 10 and 11 the rule is inverted: version 0 means a
		// second length follows, while for every other tag a nonzero version does.
		if (tag == StringResources.GetString(1104322301) || tag == StringResources.GetString(1104322248))
		{
			if (num3 == 0)
			{
				num2 |= 256u;
			}
		}
		else if (num3 != 0)
		{
			num2 |= 256u;
		}
		num2 |= (uint)num3;
		uint num4;
		if (!GlyphReader.TryReadBase128(reader, out num4))
		{
			throw new ConfigException(StringResources.GetString(1104321199));
		}
		uint length = num4;
		// When a second length is present it replaces the first as the length used to advance the
		// offset.
		if ((num2 & 256u) != 0u)
		{
			if (!GlyphReader.TryReadBase128(reader, out length))
			{
				throw new ConfigException(StringResources.GetString(1104321199));
			}
			if (tag == StringResources.GetString(1104322248) && length > 0u)
			{
				throw new ConfigException(StringResources.GetString(1104321199));
			}
		}
		nextTrunAbs = trunAbs + length;
		// Unsigned addition wraps on overflow, so a sum below the start offset means the offsets
		// passed uint.MaxValue.
		if (nextTrunAbs < trunAbs)
		{
			throw new ConfigException(StringResources.GetString(1104321199));
		}
		return new GlyphInfo2(tag, 0u, trunAbs, length);
	}

	/// <summary>
	/// Returns one entry per glyph, either an sy built from the decoded data or errorGlyph for a
	/// glyph without points. Throws ConfigException when a count or size exceeds its stream, and
	/// NotSupportedException when a composite glyph has no explicit bounds.
	/// </summary>
	public static ly[] ReadGlyphs(BigEndianReader reader, dsc errorGlyph)
	{
		reader.angh();
		ushort num = reader.anfz();
		reader.anfz();
		uint contourSize = reader.angh();
		uint pointSize = reader.angh();
		uint flagSize = reader.angh();
		uint glyphSize = reader.angh();
		uint compositeSize = reader.angh();
		uint boundsSize = reader.angh();
		reader.angh();
		// The position here is the start of the contour-count stream, so the glyph stream lies
		// past the contour, point-count and flag streams, and instruction bytes lie past the
		// composite and bounds streams.
		long glyphStart = reader.anfn().Position + contourSize + pointSize + flagSize;
		long compositeStart = glyphStart + glyphSize;
		long instructionStart = compositeStart + compositeSize + boundsSize;
		if (instructionStart > reader.anfn().Length)
		{
			throw new ConfigException(StringResources.GetString(1104321199));
		}
		GlyphData[] array = new GlyphData[(int)num];
		GlyphReader.GlyphRecord[] array2 = new GlyphReader.GlyphRecord[(int)num];
		ly[] array3 = new ly[(int)num];
		List<ushort> list = new List<ushort>();
		int num2 = 0;
		for (ushort num3 = 0; num3 < num; num3++)
		{
			// A positive count marks a simple glyph, zero an empty glyph, and a negative count a
			// composite glyph, which is listed for the later passes.
			short num4 = reader.anfs();
			array2[(int)num3] = new GlyphReader.GlyphRecord(num3, num4);
			if (num4 > 0)
			{
				num2 += (int)num4;
			}
			else if (num4 < 0)
			{
				list.Add(num3);
			}
		}
		// Each Read255UShort value takes at least one byte, so a contour total larger than the
		// point-count stream cannot be valid.
		if ((uint)num2 > pointSize)
		{
			throw new ConfigException(StringResources.GetString(1104321199));
		}
		ushort[] array4 = new ushort[num2];
		for (int i = 0; i < num2; i++)
		{
			array4[i] = GlyphReader.Read255UShort(reader);
		}
		byte[] data = reader.angj((int)flagSize);
		// The composite stream is copied into its own buffer, so its payload flags can be read
		// before the main reader is moved back to the glyph stream.
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			reader.anfn().Position = compositeStart;
			memoryStream.Write(reader.angj((int)compositeSize), 0, (int)compositeSize);
			memoryStream.Position = 0L;
			BigEndianReader compositeReader = new BigEndianReader(memoryStream, false);
			try
			{
				for (ushort num5 = 0; num5 < list.Count; num5++)
				{
					ushort num6 = list[(int)num5];
					array2[(int)num6].HasPayload = GlyphReader.ReadPayloadFlag(compositeReader);
				}
			}
			finally
			{
				((IDisposable)compositeReader)?.Dispose();
			}
			reader.anfn().Position = glyphStart;
		}
		finally
		{
			((IDisposable)memoryStream)?.Dispose();
		}
		// num7 indexes the flag bytes and num8 the point counts; both carry over from glyph to
		// glyph.
		int num7 = 0;
		int num8 = 0;
		for (int j = 0; j < array2.Length; j++)
		{
			array[j] = GlyphReader.ReadSimpleGlyph(reader, ref array2[j], array4, ref num8, data, ref num7);
		}
		// Composite glyphs are decoded after all simple glyphs, so ReadCompositeGlyph receives the
		// filled array.
		for (ushort num9 = 0; num9 < list.Count; num9++)
		{
			int index = list[(int)num9];
			array[index] = GlyphReader.ReadCompositeGlyph(array, reader);
		}
		// One bit per glyph, rounded up to whole 4-byte words. For example, 10 glyphs use 4 bytes,
		// giving 32 flags, of which the last 22 are ignored.
		int num10 = (num + 31) / 32 * 4;
		byte[] array5 = GlyphReader.ExpandBits(reader.angj(num10));
		for (ushort k = 0; k < num; k++)
		{
			GlyphReader.GlyphRecord record = array2[(int)k];
			// A set bit means explicit bounds follow in the stream for that glyph; composite
			// glyphs must have them.
			if (array5[(int)k] == 1)
			{
				array[(int)k].SetCompositeInfo(ElementBounds2.kdz(reader));
			}
			else if (record.Advance < 0)
			{
				throw new NotSupportedException(StringResources.GetString(1104321268));
			}
		}
		// Instruction bytes come from their own stream in glyph order, with the lengths that
		// ReadSimpleGlyph stored in each record.
		reader.anfn().Position = instructionStart;
		for (int l = 0; l < array2.Length; l++)
		{
			// Taken by reference so that assigning Instructions changes the array element and not
			// a copy of the struct.
			ref GlyphData ptr = ref array[l];
			GlyphReader.GlyphRecord record = array2[l];
			if (record.DataLength > 0)
			{
				ptr.Instructions = reader.angj(record.DataLength);
			}
			array3[l] = new sy(ptr);
		}
		// Each entry is assigned again here, and glyphs whose data has no points get errorGlyph.
		for (ushort num11 = 0; num11 < num; num11++)
		{
			if (!array[(int)num11].HasPoints())
			{
				array3[(int)num11] = errorGlyph;
			}
			else
			{
				array3[(int)num11] = new sy(array[(int)num11]);
			}
		}
		return array3;
	}

	/// <summary>
	/// Decodes one simple glyph from the glyph stream, moving endPtIdx on by its contour count and
	/// flagIdx by its point count. Empty and composite glyphs use no point counts or flags. The
	/// instruction length is stored in glyph.DataLength, and the returned data has no instructions
	/// yet.
	/// </summary>
	private static GlyphData ReadSimpleGlyph(BigEndianReader reader, ref GlyphReader.GlyphRecord glyph, ushort[] endPts, ref int endPtIdx, byte[] flags, ref int flagIdx)
	{
		if (glyph.Advance == 0)
		{
			return default(GlyphData);
		}
		if (glyph.Advance < 0)
		{
			// A composite glyph reads its instruction length from the glyph stream when its
			// payload flag is set.
			if (glyph.HasPayload)
			{
				glyph.DataLength = GlyphReader.Read255UShort(reader);
			}
			return default(GlyphData);
		}
		int x = 0;
		int y = 0;
		int contourCount = glyph.Advance;
		if (contourCount > endPts.Length - endPtIdx)
		{
			throw new ConfigException(StringResources.GetString(1104321199));
		}
		ushort[] array = new ushort[contourCount];
		int num3 = 0;
		// Per-contour point counts become running end-point indices, so counts 4 and 3 give end
		// points 3 and 6 and a total of 7 points.
		for (ushort num4 = 0; num4 < contourCount; num4++)
		{
			ushort num6 = endPts[endPtIdx++];
			num3 += num6;
			array[(int)num4] = (ushort)(num3 - 1);
		}
		// Each point uses one flag byte, so the total may not exceed the flag bytes that are left.
		if (num3 > ushort.MaxValue || num3 > flags.Length - flagIdx)
		{
			throw new ConfigException(StringResources.GetString(1104321199));
		}
		ced[] array3 = new ced[(int)num3];
		int i = 0;
		for (int j = 0; j < contourCount; j++)
		{
			// i carries over between contours, so each contour starts at the point after the
			// previous contour's end.
			for (int last = array[j]; i <= last && i < array3.Length; i++)
			{
				byte flag = flags[flagIdx++];
				// The low seven flag bits select an entry: Red - 1 bytes are read, and Green and
				// Blue decide how those bytes split into x and y.
				ColorCoefficients coefficients = NeighborTable.Instance[flag & 127];
				byte[] array5 = reader.angj(coefficients.Red - 1);
				int dx;
				int dy;
				// In case 12 the bytes 0x12, 0x34, 0x56 give raw x 0x123 and raw y 0x456, and each
				// then goes through ComputeX or ComputeY.
				switch (coefficients.Green)
				{
				case 0:
					dx = 0;
					dy = coefficients.ComputeY(array5[0]);
					break;
				case 4:
					dx = coefficients.ComputeX(array5[0] >> 4);
					dy = coefficients.ComputeY(array5[0] & 15);
					break;
				case 8:
					dx = coefficients.ComputeX(array5[0]);
					dy = ((coefficients.Blue == 8) ? coefficients.ComputeY(array5[1]) : 0);
					break;
				case 12:
					dx = coefficients.ComputeX(array5[0] << 4 | array5[1] >> 4);
					dy = coefficients.ComputeY((array5[1] & 15) << 8 | array5[2]);
					break;
				case 16:
					dx = coefficients.ComputeX(array5[0] << 8 | array5[1]);
					dy = coefficients.ComputeY(array5[2] << 8 | array5[3]);
					break;
				default:
					throw new NotSupportedException();
				}
				// Values are deltas, so coordinates add up across all points of the glyph and are
				// not reset for each contour.
				x += dx;
				y += dy;
				array3[i] = new ced(new Vector2(x, y), flag >> 7 == 0);
			}
		}
		// The instruction length follows the glyph's points; ReadGlyphs reads the bytes themselves
		// later.
		glyph.DataLength = GlyphReader.Read255UShort(reader);
		return new GlyphData(array3, array, default(ElementBounds2), Array.Empty<byte>(), false);
	}

	/// <summary>
	/// Unpacks each byte most significant bit first into eight entries of 0 or 1, so 0xA0 becomes
	/// 1,0,1,0,0,0,0,0.
	/// </summary>
	private static byte[] ExpandBits(byte[] data)
	{
		byte[] array = new byte[data.Length * 8];
		int num = 0;
		for (int i = 0; i < data.Length; i++)
		{
			byte b = data[i];
			array[num++] = (byte)((int)b >> 7 & 1);
			array[num++] = (byte)((int)b >> 6 & 1);
			array[num++] = (byte)((int)b >> 5 & 1);
			array[num++] = (byte)((int)b >> 4 & 1);
			array[num++] = (byte)((int)b >> 3 & 1);
			array[num++] = (byte)((int)b >> 2 & 1);
			array[num++] = (byte)((int)b >> 1 & 1);
			array[num++] = (byte)((int)b & 1);
		}
		return array;
	}

	/// <summary>
	/// Reads a number stored 7 bits per byte, most significant group first, with the high bit set
	/// on every byte but the last; 0x81 0x00 gives 128. Returns false on a leading 0x80, on
	/// overflow past 32 bits, or when five bytes all have the high bit set.
	/// </summary>
	private static bool TryReadBase128(BigEndianReader reader, out uint value)
	{
		uint num = 0u;
		value = 0u;
		checked
		{
			for (int i = 0; i < 5; i++)
			{
				byte b = reader.anfp();
				if (i == 0 && b == 128)
				{
					return false;
				}
				// If any of the top seven bits is already set, shifting left by 7 would lose them.
				if ((num & 4261412864u) != 0u)
				{
					return false;
				}
				num = unchecked(num << 7) | (uint)(b & 127);
				if ((int)b >> 7 == 0)
				{
					value = num;
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Values 0 to 252 stand for themselves, 255 adds the next byte to 253, 254 adds it to 506, and
	/// 253 reads the next two bytes as a big-endian word; 254 then 10 gives 516.
	/// </summary>
	private static ushort Read255UShort(BigEndianReader reader)
	{
		byte b = reader.anfp();
		if (b == 253)
		{
			int num = checked((int)reader.anfp()) << 8 & 65280;
			int num2 = (int)reader.anfp();
			return unchecked((ushort)(num | (num2 & 255)));
		}
		if (b == 255)
		{
			return unchecked((ushort)checked((uint)reader.anfp() + 253U));
		}
		if (b == 254)
		{
			return unchecked((ushort)checked((uint)reader.anfp() + 506U));
		}
		return (ushort)b;
	}

	/// <summary>
	/// Passed by reference during decoding, so the lengths and flags set there stay in the array.
	/// </summary>
	private struct GlyphRecord
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly ushort Index;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly short Advance;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int DataLength;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool HasPayload;

		public GlyphRecord(ushort index, short contourCount)
		{
			this.Index = index;
			this.Advance = contourCount;
			this.DataLength = 0;
			this.HasPayload = false;
		}
	}
}
