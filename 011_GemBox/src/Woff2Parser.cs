/*
 * Decodes a compressed font container with two parts. The table directory's records carry packed
 * tags, variable-length sizes and transform flags. The transformed glyph table is split into
 * separate streams. ReadTableDirectory walks the records and lays the tables end to end by their
 * stored lengths. ReadGlyphs reads contour counts, point counts and flags in stream order, jumps
 * ahead to the composite stream, and returns to the glyph stream for coordinates and composites.
 * It then reads the transform bitmap and finally the instruction stream. ReadUIntBase128 and
 * Read255UInt16 decode the two variable-length integer forms these paths use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Numerics;
using System.Text;

internal static partial class Woff2Parser
{
	/// <summary>
	/// Per-glyph bookkeeping: a positive ContourCount marks a simple glyph, a negative one a
	/// composite, and zero an empty glyph. HasInstructions is filled from the composite stream and
	/// InstructionLength during the glyph pass. The instruction stream loop then reads
	/// InstructionLength back.
	/// </summary>
	private struct GlyphHeader
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly ushort GlyphIndex;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly short ContourCount;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public int InstructionLength;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public bool HasInstructions;

		public GlyphHeader(ushort glyphIndex, short contourCount)
		{
			GlyphIndex = glyphIndex;
			ContourCount = contourCount;
			InstructionLength = 0;
			HasInstructions = false;
		}
	}

	/// <summary>
	/// Sixty-three tags, indexed by the low six bits of a record's flags byte. Index 63 means the
	/// tag follows in the stream instead.
	/// </summary>
	private static readonly string[] KnownTags = new string[]
	{
		StringTable.GetString(-1060724872), StringTable.GetString(-1060724903), StringTable.GetString(-1060728788), StringTable.GetString(-1060728806), StringTable.GetString(-1060728723), 
		StringTable.GetString(-1060723753), StringTable.GetString(-1060728762), StringTable.GetString(-1060728308), StringTable.GetString(-1060727895), StringTable.GetString(-1060727876), 
		StringTable.GetString(-1060728234), StringTable.GetString(-1060728253), StringTable.GetString(-1060727881), StringTable.GetString(-1060718632), StringTable.GetString(-1060727727), 
		StringTable.GetString(-1060727388), StringTable.GetString(-1060727361), StringTable.GetString(-1060727374), StringTable.GetString(-1060727419), StringTable.GetString(-1060718146), 
		StringTable.GetString(-1060727400), StringTable.GetString(-1060727405), StringTable.GetString(-1060727322), StringTable.GetString(-1060728203), StringTable.GetString(-1060728248), 
		StringTable.GetString(-1060727303), StringTable.GetString(-1060718190), StringTable.GetString(-1060718204), StringTable.GetString(-1060718177), StringTable.GetString(-1060727348), 
		StringTable.GetString(-1060727353), StringTable.GetString(-1060727334), StringTable.GetString(-1060727507), StringTable.GetString(-1060727520), StringTable.GetString(-1060724877), 
		StringTable.GetString(-1060724922), StringTable.GetString(-1060727493), StringTable.GetString(-1060727538), StringTable.GetString(-1060727551), StringTable.GetString(-1060727532), 
		StringTable.GetString(-1060727441), StringTable.GetString(-1060727454), StringTable.GetString(-1060727435), StringTable.GetString(-1060727480), StringTable.GetString(-1060727485), 
		StringTable.GetString(-1060727466), StringTable.GetString(-1060727127), StringTable.GetString(-1060727108), StringTable.GetString(-1060727113), StringTable.GetString(-1060727158), 
		StringTable.GetString(-1060727139), StringTable.GetString(-1060727152), StringTable.GetString(-1060727061), StringTable.GetString(-1060727042), StringTable.GetString(-1060727055), 
		StringTable.GetString(-1060727100), StringTable.GetString(-1060727073), StringTable.GetString(-1060727086), StringTable.GetString(-1060727259), StringTable.GetString(-1060727240), 
		StringTable.GetString(-1060727245), StringTable.GetString(-1060727290), StringTable.GetString(-1060727271)
	};

	/// <summary>
	/// Offsets start at 0, and each record begins where the previous one ended by its stored
	/// length, so records must be read in order. A repeated tag throws from Dictionary.Add.
	/// </summary>
	public static ReadOnlyDictionary<string, AssetBase> ReadTableDirectory(BinaryStreamReader reader, int count)
	{
		uint offset = 0u;
		Dictionary<string, AssetBase> tables = new Dictionary<string, AssetBase>(count);
		for (int i = 0; i < count; i++)
		{
			VersionedBase record = ReadTableRecord(reader, offset, out uint nextOffset);
			offset = nextOffset;
			tables.Add(record.GetTag(), (AssetBase)record);
		}

		return new ReadOnlyDictionary<string, AssetBase>(tables);
	}

	public static VersionedBase ReadTableRecord(BinaryStreamReader reader, uint offset, out uint nextOffset)
	{
		byte flags = reader.ReadByte();
		// The top two bits are the transform version. The two tags at KnownTags indices 10 and 11
		// invert the rule: for them version 0 means a transform length follows, while for every
		// other tag any nonzero version does. Bit 256 of options records that, and the low bits
		// hold the version. Example: flags 0x8A gives tag index 10 and version 2, so no transform
		// length is read.
		int tagIndex = flags & 0x3F;
		string tag = tagIndex == 63 ? reader.ReadTag() : KnownTags[tagIndex];
		uint options = 0u;
		byte transformVersion = (byte)((flags >> 6) & 3);
		bool isGlyphTable = tag == StringTable.GetString(-1060728234) || tag == StringTable.GetString(-1060728253);
		if (isGlyphTable)
		{
			if (transformVersion == 0)
			{
				options |= 256u;
			}
		}
		else if (transformVersion != 0)
		{
			options |= 256u;
		}

		options |= transformVersion;
		if (!ReadUIntBase128(reader, out uint originalLength))
		{
			throw new FontFormatException(StringTable.GetString(-1060727188));
		}

		// Without bit 256 the stored length is the original length. With it, a second UIntBase128
		// length replaces it, and for the tag at index 11 that length must be zero.
		uint length = originalLength;
		if ((options & 256u) != 0u)
		{
			if (!ReadUIntBase128(reader, out length))
			{
				throw new FontFormatException(StringTable.GetString(-1060727188));
			}

			if (tag == StringTable.GetString(-1060728253) && length > 0u)
			{
				throw new FontFormatException(StringTable.GetString(-1060727188));
			}
		}

		nextOffset = offset + length;
		// Unsigned addition wraps on overflow, so a sum smaller than offset means the length
		// pushed past uint.MaxValue.
		if (nextOffset < offset)
		{
			throw new FontFormatException(StringTable.GetString(-1060727188));
		}

		return new VersionedBase(tag, 0u, offset, length);
	}

	public static PdfFunction[] ReadGlyphs(BinaryStreamReader reader, SymbolCache emptyGlyph)
	{
		reader.ReadUInt32();
		ushort numGlyphs = reader.ReadUInt16();
		reader.ReadUInt16();
		uint contourStreamSize = reader.ReadUInt32();
		uint pointsStreamSize = reader.ReadUInt32();
		uint flagStreamSize = reader.ReadUInt32();
		uint glyphStreamSize = reader.ReadUInt32();
		uint compositeStreamSize = reader.ReadUInt32();
		uint boundsStreamSize = reader.ReadUInt32();
		reader.ReadUInt32();
		// Stream offsets count from the position just after the header. The glyph stream follows
		// the contour, point and flag streams, the composite stream follows the glyph stream, and
		// the instruction stream follows the composite and bounds streams. With the header ending
		// at 100 and sizes 10, 20 and 30, the glyph stream starts at 160.
		long glyphStreamOffset = reader.GetStream().Position + contourStreamSize + pointsStreamSize + flagStreamSize;
		long compositeStreamOffset = glyphStreamOffset + glyphStreamSize;
		long instructionStreamOffset = compositeStreamOffset + compositeStreamSize + boundsStreamSize;

		var glyphs = new FunctionResult[numGlyphs];
		var entries = new GlyphHeader[numGlyphs];
		var glyphData = new PdfFunction[numGlyphs];
		var compositeEntries = new List<ushort>();
		int totalContours = 0;
		// Contour counts for every glyph are read first. Positive counts add to totalContours,
		// which sizes the point count array, and negative ones queue the glyph as a composite.
		for (ushort i = 0; i < numGlyphs; i++)
		{
			short contourCount = reader.ReadInt16();
			entries[i] = new GlyphHeader(i, contourCount);
			if (contourCount > 0)
			{
				totalContours += contourCount;
			}
			else if (contourCount < 0)
			{
				compositeEntries.Add(i);
			}
		}

		// Each point count takes at least one byte. A contour total larger than the point stream,
		// or than the bytes left in the input, is rejected.
		if (totalContours > pointsStreamSize || totalContours > reader.GetStream().Length - reader.GetStream().Position)
		{
			throw new FontFormatException(StringTable.GetString(-1060727188));
		}

		var pointCounts = new ushort[totalContours];
		for (int j = 0; j < totalContours; j++)
		{
			pointCounts[j] = Read255UInt16(reader);
		}

		// The point counts and then the flags are read straight after the contour counts, so the
		// reader must not move between these reads.
		byte[] flags = reader.ReadBytes((int)flagStreamSize);
		using (MemoryStream compositeStream = new MemoryStream())
		{
			// The composite stream is copied into its own reader, so the instruction flags for
			// each composite are known before the glyph stream is read. The main reader then
			// returns to the glyph stream.
			reader.GetStream().Position = compositeStreamOffset;
			compositeStream.Write(reader.ReadBytes((int)compositeStreamSize), 0, (int)compositeStreamSize);
			compositeStream.Position = 0L;
			using (BinaryStreamReader compositeReader = new BinaryStreamReader(compositeStream, false))
			{
				for (ushort num2 = 0; num2 < compositeEntries.Count; num2++)
				{
					ushort num3 = compositeEntries[num2];
					entries[num3].HasInstructions = ReadCompositeHasInstructions(compositeReader);
				}
			}

			reader.GetStream().Position = glyphStreamOffset;
		}

		// flagIndex and contourIndex are shared cursors that every simple glyph advances, so
		// glyphs must be read in index order.
		int flagIndex = 0;
		int contourIndex = 0;
		for (int k = 0; k < entries.Length; k++)
		{
			glyphs[k] = ReadSimpleGlyph(reader, ref entries[k], pointCounts, ref contourIndex, flags, ref flagIndex);
		}

		// Composites are decoded after all simple glyphs, from wherever the main reader stands
		// after the simple glyph pass, and are handed the glyphs array.
		for (ushort num4 = 0; num4 < compositeEntries.Count; num4++)
		{
			int num5 = compositeEntries[num4];
			glyphs[num5] = ReadCompositeGlyph(glyphs, reader);
		}

		// The bitmap holds one bit per glyph, padded to whole four-byte words. Forty glyphs give
		// (40 + 31) / 32 * 4 = 8 bytes, which ExpandBits turns into 64 flags. A set bit reads a
		// GlyphTransform for that glyph; a composite without one throws NotSupportedException.
		byte[] array = ExpandBits(reader.ReadBytes((numGlyphs + 31) / 32 * 4));
		for (ushort num6 = 0; num6 < numGlyphs; num6++)
		{
			GlyphHeader entry = entries[num6];
			if (array[num6] == 1)
			{
				glyphs[num6].SetTransform(GlyphTransform.Read(reader));
			}
			else if (entry.ContourCount < 0)
			{
				throw new NotSupportedException(StringTable.GetString(-1060727221));
			}
		}

		// Instruction bytes are read in glyph order through a ref, so the array element itself
		// receives them and the final loop reads them back.
		reader.GetStream().Position = instructionStreamOffset;
		for (int l = 0; l < entries.Length; l++)
		{
			ref FunctionResult reference = ref glyphs[l];
			GlyphHeader header = entries[l];
			if (header.InstructionLength > 0)
			{
				reference.Instructions = reader.ReadBytes(header.InstructionLength);
			}
			glyphData[l] = new Glyph(reference);
		}

		// Glyphs with no data share the emptyGlyph passed in. Every other glyph gets a new Glyph
		// of its own.
		for (ushort num7 = 0; num7 < numGlyphs; num7++)
		{
			if (!glyphs[num7].HasData())
			{
				glyphData[num7] = emptyGlyph;
			}
			else
			{
				glyphData[num7] = new Glyph(glyphs[num7]);
			}
		}

		return glyphData;
	}

	private static FunctionResult ReadSimpleGlyph(BinaryStreamReader source, ref GlyphHeader header, ushort[] pointCounts, ref int contourIndex, 
		byte[] flags, ref int flagIndex)
	{
		// Empty glyphs read nothing. Composite glyphs read only their instruction length here, and
		// only when the composite stream said they have instructions.
		if (header.ContourCount == 0)
		{
			return default(FunctionResult);
		}

		if (header.ContourCount < 0)
		{
			if (header.HasInstructions)
			{
				header.InstructionLength = Read255UInt16(source);
			}

			return default(FunctionResult);
		}

		int num = 0;
		int num2 = 0;
		short contourCount = header.ContourCount;
		ushort[] array = new ushort[contourCount];
		ushort num3 = 0;
		// End point indices are running totals minus one. Point counts 4 and 3 give ends 3 and 6,
		// and seven points in all.
		for (ushort num4 = 0; num4 < contourCount; num4++)
		{
			num3 = (ushort)(num3 + pointCounts[contourIndex++]);
			array[num4] = (ushort)(num3 - 1);
		}

		GlyphPoint[] array2 = new GlyphPoint[num3];
		int num5 = 0;
		for (int i = 0; i < contourCount; i++)
		{
			for (int num6 = array[i]; num5 <= num6; num5++)
			{
				// The low seven bits of each flag byte select a FlagTable entry. The entry fixes
				// how many coordinate bytes follow (ByteCount minus one) and how they split
				// between x and y. A clear top bit passes true as the second GlyphPoint argument.
				byte b = flags[flagIndex++];
				int num7 = b & 0x7F;
				FlagDescriptor descriptor = FlagTable.Entries[num7];
				byte[] array3 = source.ReadBytes(descriptor.ByteCount - 1);
				byte depth = descriptor.XBits;
				int item;
				int item2;
				// With 4 x bits, byte 0xAB gives raw x 0xA and raw y 0xB. With 12, bytes 0x12 0x34
				// 0x56 give raw x 0x123 and raw y 0x456. The decoded values are added to running
				// totals, so each point holds absolute coordinates.
				switch (depth)
				{
				case 0:
					item = 0;
					item2 = descriptor.DecodeY(array3[0]);
					break;
				case 4:
					item = descriptor.DecodeX(array3[0] >> 4);
					item2 = descriptor.DecodeY(array3[0] & 0xF);
					break;
				case 8:
					item = descriptor.DecodeX(array3[0]);
					item2 = ((descriptor.YBits == 8) ? descriptor.DecodeY(array3[1]) : 0);
					break;
				case 12:
					item = descriptor.DecodeX((array3[0] << 4) | (array3[1] >> 4));
					item2 = descriptor.DecodeY(((array3[1] & 0xF) << 8) | array3[2]);
					break;
				case 16:
					item = descriptor.DecodeX((array3[0] << 8) | array3[1]);
					item2 = descriptor.DecodeY((array3[2] << 8) | array3[3]);
					break;
				default:
					throw new NotSupportedException();
				}

				array2[num5] = new GlyphPoint(new Vector2(num += item, num2 += item2), b >> 7 == 0);
			}
		}

		// Each simple glyph's instruction length follows its points in the glyph stream.
		header.InstructionLength = Read255UInt16(source);
		return new FunctionResult(array2, array, default(GlyphTransform), ReadOnlyMemory<byte>.Empty, false);
	}

	/// <summary>
	/// Expands most significant bit first: byte 0xA0 becomes 1, 0, 1, 0, 0, 0, 0, 0.
	/// </summary>
	private static byte[] ExpandBits(byte[] source)
	{
		byte[] array = new byte[8 * source.Length];
		int num = 0;
		for (int i = 0; i < source.Length; i++)
		{
			byte b = source[i];
			array[num++] = (byte)((b >> 7) & 1);
			array[num++] = (byte)((b >> 6) & 1);
			array[num++] = (byte)((b >> 5) & 1);
			array[num++] = (byte)((b >> 4) & 1);
			array[num++] = (byte)((b >> 3) & 1);
			array[num++] = (byte)((b >> 2) & 1);
			array[num++] = (byte)((b >> 1) & 1);
			array[num++] = (byte)(b & 1);
		}

		return array;
	}

	/// <summary>
	/// Reads big-endian groups of seven bits, with the high bit set on every byte but the last:
	/// 0x81 0x00 gives 128. It returns false on a leading 0x80, on a value whose top seven bits are
	/// already set before another shift, or on a fifth byte that still continues.
	/// </summary>
	private static bool ReadUIntBase128(BinaryStreamReader source, out uint value)
	{
		uint num = 0u;
		value = 0u;
		for (int i = 0; i < 5; i++)
		{
			byte b = source.ReadByte();
			if ((i == 0 && b == 128) || (num & 0xFE000000u) != 0)
			{
				return false;
			}

			num = (num << 7) | (byte)(b & 0x7Fu);
			if ((b & 0x80) == 0)
			{
				value = num;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// A byte of 253 means a big-endian 16-bit value follows. Bytes 255 and 254 add the next byte
	/// to 253 and 506 respectively, so 255 then 10 gives 263. Any other byte is the value itself.
	/// </summary>
	private static ushort Read255UInt16(BinaryStreamReader source)
	{
		byte b = source.ReadByte();
		if (b == 253)
		{
			int num = source.ReadByte() << 8 & 0xFF00;
			int num2 = source.ReadByte();
			return (ushort)(num | (num2 & 0xFF));
		}

		if (b == 255)
		{
			return (ushort)(source.ReadByte() + 253);
		}

		if (b == 254)
		{
			return (ushort)(source.ReadByte() + 506);
		}

		return b;
	}
}
