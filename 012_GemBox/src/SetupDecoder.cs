/*
 * Reads a setup header from a ByteReader in two passes. The constructor reads one short tag after
 * another until the tag that sets bit 0x40. Each tag's raw bytes, including its two-byte length,
 * are buffered in a dictionary keyed by a section name. ParseMainSections then decodes the
 * buffered sections in a fixed order into the SetupModel and into the default values of a
 * DecodeContext. Per-tile tags are later fed through WriteSectionTag, after ResetCounters, and
 * decoded by ParseSectionsFor, which stores values under tile keys. All readers share entryCount,
 * tileCount and context, which ReadHeader creates, so the header section must always be decoded
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class SetupDecoder
{
	/// <summary>
	/// Option table checked under prefix 'H' in the constructor and handed out by GetStaticTables.
	/// </summary>
	private static readonly string[][] optionTable;

	private SetupModel model;

	/// <summary>
	/// Set by ReadHeader from the header's cell count. It sizes the context, tilePartCounts,
	/// tileHeaders and packetStreams.
	/// </summary>
	private int tileCount;

	/// <summary>
	/// Per-tile count used as the second dimension of tilePartCounts and tileHeaders. It must be
	/// filled before the first per-tile tag -159 arrives in WriteSectionTag, or before
	/// ReadTileHeader runs for that tile.
	/// </summary>
	public int[] ClassCounts;

	/// <summary>
	/// Bit set of the tags seen so far. Each bit selects a reader in ParseMainSections or
	/// ParseSectionsFor: 1 header, 2 layer, 4 residue, 8 codebook, 0x100 floor, 0x200 gain, 0x400
	/// mapping, 0x800 raw block, 0x4000 packed headers, 0x8000 tile parts and 0x10000 map table.
	/// Bit 0x40 ends the constructor loop.
	/// </summary>
	private int foundFlags;

	/// <summary>
	/// This counter, like floorCount, rawBlockCount, gainCount and packedCount, numbers the
	/// repeatable sections. Each value becomes the key suffix, so keys run 0..count-1 and the parse
	/// loops can rebuild them.
	/// </summary>
	private int residueCount;

	private int floorCount;

	private int rawBlockCount;

	private int gainCount;

	private int packedCount;

	/// <summary>
	/// Tile-part section counts indexed [tile][class]. They are incremented in WriteSectionTag and
	/// read back by ParseSectionsFor, ReadTileHeader and BuildPacketStream.
	/// </summary>
	private int[][] tilePartCounts;

	/// <summary>
	/// Raw section bytes by key, each starting with its length. The field is set to null after
	/// every parse pass and recreated lazily by the next tag.
	/// </summary>
	private Dictionary<string, byte[]> sections;

	private string description = string.Empty;

	/// <summary>
	/// Holds -1 until the first layer section, then 0 or 1 from flag bit 3. Every later layer
	/// section must agree, and secondaryFlag works the same way with bit 4.
	/// </summary>
	private int primaryFlag = -1;

	private int secondaryFlag = -1;

	private int entryCount;

	private DecodeContext context;

	/// <summary>
	/// Taken from bit 0 of a layer or residue flag byte. It decides whether explicit partition
	/// sizes follow in that section.
	/// </summary>
	internal bool customSizes;

	/// <summary>
	/// Stream position just before the first tag, recorded before anything is consumed.
	/// </summary>
	public int StartOffset;

	/// <summary>
	/// Tile indices in the order given to RecordIndex. BuildPacketStream reads the packed lengths
	/// in this same order.
	/// </summary>
	private List<int> packedIndices;

	private byte[][] packedHeaders;

	/// <summary>
	/// Tile-part header bytes indexed [tile][class][part], filled by ReadTileHeader.
	/// </summary>
	private byte[][][][] tileHeaders;

	/// <summary>
	/// Per-tile header byte streams, built once on the first BuildPacketStream call and cached.
	/// </summary>
	private MemoryStream[] packetStreams;

	public SetupDecoder(ByteReader id, OptionMap mode, SetupModel objects)
	{
		model = objects;
		// Fails early on options whose 'H' prefix is not among the names in optionTable.
		mode.CheckPrefix('H', OptionMap.FirstElements(optionTable));
		StartOffset = id.GetPosition();
		// The first short must be -177; anything else means the stream does not start with this
		// header.
		if (id.ReadShort() != -177)
		{
			throw new ArchiveIOException(StringResources.GetString(1104400306));
		}
		// Start from no flags: ReadMainTag treats foundFlags == 0 as "first tag", which must be
		// -175.
		foundFlags = 0;
		do
		{
			// Each call reads one tag and, for most tags, its length-prefixed body into sections.
			ReadMainTag(id.ReadShort(), id);
		}
		while ((foundFlags & 0x40) == 0);
		// The -112 tag that ended the loop consumed only its two tag bytes. Stepping back leaves
		// the stream positioned on that tag for the caller.
		id.Seek(id.GetPosition() - 2);
		// Decoding runs only after every section is buffered, so the fixed parse order applies
		// whatever order the tags had in the stream.
		ParseMainSections();
	}

	public int GetSetupSizeA()
	{
		return model.Header.GetSizeA();
	}

	public int GetSetupSizeB()
	{
		return model.Header.GetSizeB();
	}

	/// <summary>
	/// Usable extent is the full width minus the origin. For example, Width 1000 and OriginX 100
	/// give 900; GetRangeWidthB does the same vertically.
	/// </summary>
	public int GetRangeWidthA()
	{
		return model.Header.Width - model.Header.OriginX;
	}

	public int GetRangeWidthB()
	{
		return model.Header.Height - model.Header.OriginY;
	}

	public int GetOriginA()
	{
		return model.Header.OriginX;
	}

	public int GetOriginB()
	{
		return model.Header.OriginY;
	}

	public int GetCellSizeA()
	{
		return model.Header.CellWidth;
	}

	public int GetCellSizeB()
	{
		return model.Header.CellHeight;
	}

	public int GetEntryCount()
	{
		return entryCount;
	}

	public int GetPrimaryFlag()
	{
		return primaryFlag;
	}

	public int GetSecondaryFlag()
	{
		return secondaryFlag;
	}

	public DecodeContext GetContext()
	{
		return context;
	}

	public static string[][] GetStaticTables()
	{
		return optionTable;
	}

	public int GetCellCount()
	{
		return tileCount;
	}

	/// <summary>
	/// Only records when packed header sections were present. The list is allocated by
	/// ReadPackedHeader during the constructor in exactly that case.
	/// </summary>
	public void RecordIndex(int i)
	{
		if (packedCount != 0)
		{
			packedIndices.Add(i);
		}
	}

	public int GetFoundFlags()
	{
		return foundFlags;
	}

	/// <summary>
	/// Reuses the caller's point when one is given, overwriting its X and Y. Otherwise it allocates
	/// a new point from the header's cell origin.
	/// </summary>
	public IntPoint ApplyOrigin(IntPoint size)
	{
		if (size != null)
		{
			size.X = model.Header.CellOriginX;
			size.Y = model.Header.CellOriginY;
			return size;
		}
		return new IntPoint(model.Header.CellOriginX, model.Header.CellOriginY);
	}

	public bool HasEntry(int c)
	{
		return model.Header.HasEntry(c);
	}

	public int GetCellIndex(int c)
	{
		return model.Header.GetCellIndex(c);
	}

	/// <summary>
	/// Per-entry step values read as the second byte of each entry in ReadHeader; GetSlotB returns
	/// the third.
	/// </summary>
	public int GetSlotA(int c)
	{
		return model.Header.StepsX[c];
	}

	public int GetSlotB(int c)
	{
		return model.Header.StepsY[c];
	}

	public VectorCodecBase CreateVectorCodec(ChannelInfo id, int[] re, DecodeContext i)
	{
		return new DefaultVectorCodec(id, re, i);
	}

	/// <summary>
	/// Reads from the partition lists that ReadLayer and ReadResidue store in context. GetWidthAt
	/// returns list 0 and GetHeightAt list 1.
	/// </summary>
	public int ReadScaleA(int i, int c, int b)
	{
		return context.Partitions.GetWidthAt(i, c, b);
	}

	public int ReadScaleB(int i, int c, int b)
	{
		return context.Partitions.GetHeightAt(i, c, b);
	}

	/// <summary>
	/// Returns customSizes, which ReadLayer and ReadResidue leave true after every section they
	/// read.
	/// </summary>
	public bool IsFlagBitsSet()
	{
		return customSizes;
	}

	/// <summary>
	/// One byte picks the entry kind and is also written to ids[0], so ids must hold at least one
	/// element. Kind 0 and kind 1 map to entry types, values 128 and above throw
	/// NotImplementedException, and the rest are format errors.
	/// </summary>
	private PropertyBagBase ReadMappingEntry(BinaryReader input, int[] ids)
	{
		int kind = (ids[0] = input.ReadByte());
		if (kind >= 128)
		{
			throw new NotImplementedException(StringResources.GetString(1104400378));
		}
		switch (kind)
		{
		case 0:
			return new NullMappingEntry();
		case 1:
			return new SimpleMappingEntry();
		default:
			throw new ArchiveIOException(StringResources.GetString(1104400135));
		}
	}

	/// <summary>
	/// Leftover bytes after a section is decoded are only logged at level 2, not thrown. The mn
	/// text prefixes the message.
	/// </summary>
	public void CheckEndOfSection(BinaryReader decoder, string mn)
	{
		if ((int)(decoder.BaseStream.Length - decoder.BaseStream.Position) != 0)
		{
			Diagnostics2.GetInstance().Log(2, mn + StringResources.GetString(1104400197));
		}
	}

	/// <summary>
	/// The body is laid out as Length, Capabilities (at most 2), Width and Height (positive),
	/// OriginX and OriginY (non-negative), then the cell size and cell origin with the same rules.
	/// An entry count of 1..16384 follows, then three bytes per entry.
	/// </summary>
	private void ReadHeader(BinaryReader d)
	{
		SetupModel.SetupHeader header = (model.Header = model.CreateHeader());
		header.Length = d.ReadUInt16();
		header.Capabilities = d.ReadUInt16();
		if (header.Capabilities > 2)
		{
			throw new InvalidOperationException(StringResources.GetString(1104400234));
		}
		header.Width = d.ReadInt32();
		header.Height = d.ReadInt32();
		if (header.Width <= 0 || header.Height <= 0)
		{
			throw new IOException(StringResources.GetString(1104399528));
		}
		header.OriginX = d.ReadInt32();
		header.OriginY = d.ReadInt32();
		if (header.OriginX < 0 || header.OriginY < 0)
		{
			throw new IOException(StringResources.GetString(1104399369));
		}
		header.CellWidth = d.ReadInt32();
		header.CellHeight = d.ReadInt32();
		if (header.CellWidth <= 0 || header.CellHeight <= 0)
		{
			throw new IOException(StringResources.GetString(1104399485));
		}
		header.CellOriginX = d.ReadInt32();
		header.CellOriginY = d.ReadInt32();
		if (header.CellOriginX < 0 || header.CellOriginY < 0)
		{
			throw new IOException(StringResources.GetString(1104399838));
		}
		// entryCount also decides elsewhere whether entry indices are one or two bytes wide.
		entryCount = (header.EntryCount = d.ReadUInt16());
		if (entryCount < 1 || entryCount > 16384)
		{
			throw new ArgumentException(StringResources.GetString(1104399669) + entryCount);
		}
		header.Depths = new int[entryCount];
		header.StepsX = new int[entryCount];
		header.StepsY = new int[entryCount];
		// Each entry contributes exactly three bytes, so the header body ends 3 × entryCount bytes
		// after the count.
		for (int i = 0; i < entryCount; i++)
		{
			header.Depths[i] = d.ReadByte();
			header.StepsX[i] = d.ReadByte();
			header.StepsY[i] = d.ReadByte();
		}
		CheckEndOfSection(d, StringResources.GetString(1104399687));
		// The DecodeContext is created only here, sized by tiles and entries. Every later reader
		// writes into it, which is why the header is decoded first.
		tileCount = header.GetCellCount();
		context = new DecodeContext(tileCount, entryCount);
	}

	/// <summary>
	/// Reads one pair of unsigned 16-bit offsets per entry into the map table, so entryCount from
	/// ReadHeader must already be known.
	/// </summary>
	private void ReadMapTable(BinaryReader input)
	{
		SetupModel.SetupMapTable table = (model.MapTable = model.CreateMapTable());
		table.Length = input.ReadUInt16();
		table.OffsetsX = new int[entryCount];
		table.OffsetsY = new int[entryCount];
		Diagnostics2.GetInstance().Log(2, StringResources.GetString(1104399734));
		for (int i = 0; i < entryCount; i++)
		{
			table.OffsetsX[i] = input.ReadUInt16();
			table.OffsetsY[i] = input.ReadUInt16();
		}
		CheckEndOfSection(input, StringResources.GetString(1104399040));
	}

	/// <summary>
	/// Length counts its own two bytes plus the two-byte Kind, so the payload is Length - 4. For
	/// example, Length 10 gives 6 data bytes.
	/// </summary>
	private void ReadRawBlock(BinaryReader input, bool hashcoding, int tn, int tiln)
	{
		SetupModel.RawBlock block = model.CreateRawBlock();
		block.Length = input.ReadUInt16();
		block.Kind = input.ReadUInt16();
		long skipped;
		// Only kind 1 keeps its payload. Other kinds are logged with the kind in hex and their
		// payload is skipped by seeking, so the block is stored with null Data.
		if (block.Kind == 1)
		{
			block.Data = new byte[block.Length - 4];
			for (int i = 0; i < block.Length - 4; i++)
			{
				block.Data[i] = input.ReadByte();
			}
		}
		else
		{
			Diagnostics2.GetInstance().Log(2, StringResources.GetString(1104399091) + Convert.ToString(block.Kind, 16) + StringResources.GetString(1104398877));
			skipped = input.BaseStream.Position;
			skipped = input.BaseStream.Seek(block.Length - 4, SeekOrigin.Current) - skipped;
		}
		// Main-header blocks are keyed by prefix plus index. Tile blocks add the tile number, so
		// tile sections never overwrite defaults.
		if (hashcoding)
		{
			model.RawBlocks[StringResources.GetString(1104295960) + tiln] = block;
		}
		else
		{
			model.RawBlocks[StringResources.GetString(1104344917) + tn + StringResources.GetString(1104398950) + tiln] = block;
		}
		CheckEndOfSection(input, StringResources.GetString(1104398958));
	}

	/// <summary>
	/// Decodes step values for the default or for one tile. The level count comes from
	/// context.Levels, so the layer section must have been read first; ParseMainSections orders
	/// layer before codebook. Guard bits and style come from the style byte through the codebook's
	/// own getters.
	/// </summary>
	private void ReadCodebook(BinaryReader input, bool hashcoding, int tn, int tiln)
	{
		float[][] stepValues = null;
		SetupModel.CodebookSetup codebook = model.CreateCodebook();
		codebook.Length = input.ReadUInt16();
		codebook.Style = input.ReadByte();
		int guardBits = codebook.GetGuardBits();
		int style = codebook.GetStyle();
		int levels;
		// Styles 0, 1 and 2 each select a resource name stored as the step style, and any other
		// style is a format error. Main sections set the default, tile sections the tile default.
		if (hashcoding)
		{
			model.Codebooks[StringResources.GetString(1104296160)] = codebook;
			switch (style)
			{
			case 0:
				context.StepStyles.SetDefault(StringResources.GetString(1104399257));
				break;
			case 1:
				context.StepStyles.SetDefault(StringResources.GetString(1104399240));
				break;
			case 2:
				context.StepStyles.SetDefault(StringResources.GetString(1104399294));
				break;
			default:
				throw new ArchiveIOException(StringResources.GetString(1104399278));
			}
		}
		else
		{
			model.Codebooks[StringResources.GetString(1104344917) + tn] = codebook;
			switch (style)
			{
			case 0:
				context.StepStyles.SetTileDefault(tn, StringResources.GetString(1104399257));
				break;
			case 1:
				context.StepStyles.SetTileDefault(tn, StringResources.GetString(1104399240));
				break;
			case 2:
				context.StepStyles.SetTileDefault(tn, StringResources.GetString(1104399294));
				break;
			default:
				throw new ArchiveIOException(StringResources.GetString(1104399108));
			}
		}
		CodebookData data = new CodebookData();
		// Style 0 reads one byte per value, whose top five bits are the exponent. For example,
		// byte 72 gives exponent 72 >> 3 = 9.
		if (style == 0)
		{
			levels = (hashcoding ? (int)context.Levels.GetDefault() : (int)context.Levels.GetTileDefault(tn));
			int[][] exponents = (data.Exponents = new int[levels + 1][]);
			int[][] values = new int[levels + 1][];
			for (int i = 0; i < levels + 1; i++)
			{
				values[i] = new int[4];
			}
			codebook.Values = values;
			for (int j = 0; j <= levels; j++)
			{
				int start;
				int end;
				// Level 0 reads only index 0. For any level above 0, shift stays 1 because j never
				// exceeds levels, so indices 1..3 are read. With levels = 2 that is 1 + 3 + 3 = 7
				// bytes.
				if (j == 0)
				{
					start = 0;
					end = 1;
				}
				else
				{
					int shift = 1;
					shift = ((shift <= levels - j) ? 1 : (shift - (levels - j)));
					start = 1 << ((shift - 1) << 1);
					end = 1 << (shift << 1);
				}
				// Exponent rows hold `end` slots: 1 for level 0 and 4 otherwise, with slot 0
				// unused for levels above 0.
				exponents[j] = new int[end];
				for (int k = start; k < end; k++)
				{
					codebook.Values[j][k] = input.ReadByte();
					int value = codebook.Values[j][k];
					exponents[j][k] = (value >> 3) & 0x1F;
				}
			}
		}
		else
		{
			// Style 1 forces a single level, so only one 16-bit value is read. Style 2 uses the
			// full level count.
			int stepLevels = ((style == 1) ? 0 : (hashcoding ? (int)context.Levels.GetDefault() : (int)context.Levels.GetTileDefault(tn)));
			int[][] exponents = (data.Exponents = new int[stepLevels + 1][]);
			stepValues = (data.StepValues = new float[stepLevels + 1][]);
			int[][] values = new int[stepLevels + 1][];
			for (int l = 0; l < stepLevels + 1; l++)
			{
				values[l] = new int[4];
			}
			codebook.Values = values;
			for (int level = 0; level <= stepLevels; level++)
			{
				int start;
				int end;
				if (level == 0)
				{
					start = 0;
					end = 1;
				}
				else
				{
					int shift = 1;
					shift = ((shift <= stepLevels - level) ? 1 : (shift - (stepLevels - level)));
					start = 1 << ((shift - 1) << 1);
					end = 1 << (shift << 1);
				}
				exponents[level] = new int[end];
				stepValues[level] = new float[end];
				for (int m = start; m < end; m++)
				{
					codebook.Values[level][m] = input.ReadUInt16();
					int value = codebook.Values[level][m];
					exponents[level][m] = (value >> 11) & 0x1F;
					// Value bits 11..15 are the exponent and bits 0..10 the mantissa, giving (1 +
					// m/2048) / 2^e. For example, 0x4800 has e = 9 and m = 0, so the step is
					// 1/512; with m = 1024 it is 1.5/512.
					stepValues[level][m] = (-1f - (value & 0x7FF) / 2048f) / (-1 << exponents[level][m]);
				}
			}
		}
		// The decoded exponents, steps and guard bits go into the same default-or-tile slot as the
		// style above.
		if (hashcoding)
		{
			context.StepSizes.SetDefault(data);
			context.GuardBits.SetDefault(guardBits);
		}
		else
		{
			context.StepSizes.SetTileDefault(tn, data);
			context.GuardBits.SetTileDefault(tn, guardBits);
		}
		CheckEndOfSection(input, StringResources.GetString(1104399229));
	}

	/// <summary>
	/// Same decoding as ReadCodebook, but for one entry named by an index that must be below
	/// entryCount. Its level count is the per-entry value in context.Levels, which
	/// ParseMainSections sets by reading layer and residue sections before floors.
	/// </summary>
	private void ReadFloor(BinaryReader input, bool hashcoding, int tn, int tiln)
	{
		float[][] stepValues = null;
		SetupModel.FloorSetup floor = model.CreateFloor();
		floor.Length = input.ReadUInt16();
		int index;
		// Entry indices are one byte when there are at most 256 entries, otherwise two.
		if (entryCount < 257)
		{
			byte indexByte = input.ReadByte();
			floor.Index = indexByte;
			index = indexByte;
		}
		else
		{
			ushort indexShort = input.ReadUInt16();
			floor.Index = indexShort;
			index = indexShort;
		}
		if (index >= entryCount)
		{
			throw new ArchiveIOException(StringResources.GetString(1104399212));
		}
		floor.Style = input.ReadByte();
		int guardBits = floor.GetGuardBits();
		int style = floor.GetStyle();
		int levels;
		// Main sections key the floor by prefix plus entry index, tile sections by tile and entry.
		// The style again picks one of three step-style names.
		if (hashcoding)
		{
			model.Floors[StringResources.GetString(1104295957) + index] = floor;
			switch (style)
			{
			case 0:
				context.StepStyles.SetEntryDefault(index, StringResources.GetString(1104399257));
				break;
			case 1:
				context.StepStyles.SetEntryDefault(index, StringResources.GetString(1104399240));
				break;
			case 2:
				context.StepStyles.SetEntryDefault(index, StringResources.GetString(1104399294));
				break;
			default:
				throw new ArchiveIOException(StringResources.GetString(1104398512));
			}
		}
		else
		{
			model.Floors[StringResources.GetString(1104344917) + tn + StringResources.GetString(1104296023) + index] = floor;
			switch (style)
			{
			case 0:
				context.StepStyles.SetTileEntry(tn, index, StringResources.GetString(1104399257));
				break;
			case 1:
				context.StepStyles.SetTileEntry(tn, index, StringResources.GetString(1104399240));
				break;
			case 2:
				context.StepStyles.SetTileEntry(tn, index, StringResources.GetString(1104399294));
				break;
			default:
				throw new ArchiveIOException(StringResources.GetString(1104398512));
			}
		}
		CodebookData data = new CodebookData();
		if (style == 0)
		{
			levels = (hashcoding ? (int)context.Levels.GetEntryDefault(index) : (int)context.Levels.GetTileEntry(tn, index));
			int[][] exponents = (data.Exponents = new int[levels + 1][]);
			int[][] values = new int[levels + 1][];
			for (int i = 0; i < levels + 1; i++)
			{
				values[i] = new int[4];
			}
			floor.Values = values;
			// Same index ranges as in ReadCodebook: index 0 at level 0, then indices 1..3 at every
			// higher level.
			for (int j = 0; j <= levels; j++)
			{
				int start;
				int end;
				if (j == 0)
				{
					start = 0;
					end = 1;
				}
				else
				{
					int shift = 1;
					shift = ((shift <= levels - j) ? 1 : (shift - (levels - j)));
					start = 1 << ((shift - 1) << 1);
					end = 1 << (shift << 1);
				}
				exponents[j] = new int[end];
				for (int k = start; k < end; k++)
				{
					floor.Values[j][k] = input.ReadByte();
					int value = floor.Values[j][k];
					exponents[j][k] = (value >> 3) & 0x1F;
				}
			}
		}
		else
		{
			int stepLevels = ((style == 1) ? 0 : (hashcoding ? (int)context.Levels.GetEntryDefault(index) : (int)context.Levels.GetTileEntry(tn, index)));
			stepValues = (data.StepValues = new float[stepLevels + 1][]);
			int[][] exponents = (data.Exponents = new int[stepLevels + 1][]);
			int[][] values = new int[stepLevels + 1][];
			for (int l = 0; l < stepLevels + 1; l++)
			{
				values[l] = new int[4];
			}
			floor.Values = values;
			for (int m = 0; m <= stepLevels; m++)
			{
				int start;
				int end;
				if (m == 0)
				{
					start = 0;
					end = 1;
				}
				else
				{
					int shift = 1;
					shift = ((shift <= stepLevels - m) ? 1 : (shift - (stepLevels - m)));
					start = 1 << ((shift - 1) << 1);
					end = 1 << (shift << 1);
				}
				exponents[m] = new int[end];
				stepValues[m] = new float[end];
				for (int n = start; n < end; n++)
				{
					floor.Values[m][n] = input.ReadUInt16();
					int value = floor.Values[m][n];
					exponents[m][n] = (value >> 11) & 0x1F;
					// Same exponent and mantissa split as in ReadCodebook. For example, 0x4800
					// yields a step of 1/512.
					stepValues[m][n] = (-1f - (value & 0x7FF) / 2048f) / (-1 << exponents[m][n]);
				}
			}
		}
		// Results are stored per entry, as the main default or for the given tile.
		if (hashcoding)
		{
			context.StepSizes.SetEntryDefault(index, data);
			context.GuardBits.SetEntryDefault(index, guardBits);
		}
		else
		{
			context.StepSizes.SetTileEntry(tn, index, data);
			context.GuardBits.SetTileEntry(tn, index, guardBits);
		}
		CheckEndOfSection(input, StringResources.GetString(1104398569));
	}

	/// <summary>
	/// Decodes a layer section into defaults (hashcoding true) or into the tile hdri. It reads
	/// flags, progression order, layer count, level count, block size exponents, block mode, one
	/// mapping entry and optional partition sizes.
	/// </summary>
	private void ReadLayer(BinaryReader input, bool hashcoding, int hdri, int hdi)
	{
		SetupModel.LayerSetup layer = model.CreateLayer();
		layer.Length = input.ReadUInt16();
		byte flagByte = input.ReadByte();
		layer.Flags = flagByte;
		int flags = flagByte;
		// Each recognised flag bit is cleared once handled. Bit 0 selects explicit partition
		// sizes, bit 1 the start-marker setting and bit 2 the end-marker setting.
		if ((flags & 1) != 0)
		{
			customSizes = true;
			flags &= -2;
		}
		else
		{
			customSizes = false;
		}
		// The boolean stored is one of two resource-string comparisons, chosen by whether bit 1 is
		// set. Bit 2 below works the same way for end markers.
		if (hashcoding)
		{
			model.Layers[StringResources.GetString(1104296160)] = layer;
			if ((flags & 2) != 0)
			{
				context.StartMarkers.SetDefault(StringResources.GetString(1104398360).ToUpper().Equals(StringResources.GetString(1104398349)));
				flags &= -3;
			}
			else
			{
				context.StartMarkers.SetDefault(StringResources.GetString(1104398390).ToUpper().Equals(StringResources.GetString(1104398349)));
			}
		}
		else
		{
			model.Layers[StringResources.GetString(1104344917) + hdri] = layer;
			if ((flags & 2) != 0)
			{
				context.StartMarkers.SetTileDefault(hdri, StringResources.GetString(1104398360).ToUpper().Equals(StringResources.GetString(1104398349)));
				flags &= -3;
			}
			else
			{
				context.StartMarkers.SetTileDefault(hdri, StringResources.GetString(1104398390).ToUpper().Equals(StringResources.GetString(1104398349)));
			}
		}
		if (hashcoding)
		{
			if ((flags & 4) != 0)
			{
				context.EndMarkers.SetDefault(StringResources.GetString(1104398360).ToUpper().Equals(StringResources.GetString(1104398349)));
				flags &= -5;
			}
			else
			{
				context.EndMarkers.SetDefault(StringResources.GetString(1104398390).ToUpper().Equals(StringResources.GetString(1104398349)));
			}
		}
		else if ((flags & 4) != 0)
		{
			context.EndMarkers.SetTileDefault(hdri, StringResources.GetString(1104398360).ToUpper().Equals(StringResources.GetString(1104398349)));
			flags &= -5;
		}
		else
		{
			context.EndMarkers.SetTileDefault(hdri, StringResources.GetString(1104398390).ToUpper().Equals(StringResources.GetString(1104398349)));
		}
		// Bits 3 and 4 are logged when present, then checked for consistency with earlier layer
		// sections.
		if ((flags & 0x18) != 0)
		{
			Diagnostics2.GetInstance().Log(2, StringResources.GetString(1104398394));
		}
		// The first section fixes primaryFlag. A later section with the opposite bit throws. For
		// example, bit 3 set in the main header and clear in a tile section fails.
		if ((flags & 8) != 0)
		{
			if (primaryFlag != -1 && primaryFlag == 0)
			{
				throw new ArgumentException(StringResources.GetString(1104398762));
			}
			primaryFlag = 1;
			flags &= -9;
		}
		else
		{
			if (primaryFlag != -1 && primaryFlag == 1)
			{
				throw new ArgumentException(StringResources.GetString(1104398762));
			}
			primaryFlag = 0;
		}
		if ((flags & 0x10) != 0)
		{
			if (secondaryFlag != -1 && secondaryFlag == 0)
			{
				throw new ArgumentException(StringResources.GetString(1104398762));
			}
			secondaryFlag = 1;
			flags &= -17;
		}
		else
		{
			if (secondaryFlag != -1 && secondaryFlag == 1)
			{
				throw new ArgumentException(StringResources.GetString(1104398762));
			}
			secondaryFlag = 0;
		}
		layer.Order = input.ReadByte();
		layer.LayerCount = input.ReadUInt16();
		// A layer count of zero is rejected.
		if (layer.LayerCount <= 0 || layer.LayerCount > 65535)
		{
			throw new ArchiveIOException(StringResources.GetString(1104398603));
		}
		layer.Transform = input.ReadByte();
		byte levelByte = input.ReadByte();
		layer.Levels = levelByte;
		int levels = levelByte;
		// At most 32 levels are accepted, and this value feeds the codebook and floor readers
		// through context.Levels.
		if (levels > 32)
		{
			throw new ArchiveIOException(StringResources.GetString(1104398681));
		}
		int[] blockSize = new int[2];
		layer.WidthExponent = input.ReadByte();
		// The exponent is offset by 2, so exponent 4 gives a block dimension of 1 << 6 = 64. Each
		// dimension and their product are bounded by BitConstants.
		blockSize[0] = 1 << layer.WidthExponent + 2;
		if (blockSize[0] < BitConstants.DefaultStride || blockSize[0] > BitConstants.BufferLimit)
		{
			throw new ArchiveIOException(StringResources.GetString(1104397968));
		}
		layer.HeightExponent = input.ReadByte();
		blockSize[1] = 1 << layer.HeightExponent + 2;
		if (blockSize[1] < BitConstants.DefaultStride || blockSize[1] > BitConstants.BufferLimit)
		{
			throw new ArchiveIOException(StringResources.GetString(1104398036));
		}
		if (blockSize[0] * blockSize[1] > BitConstants.ChunkSize)
		{
			throw new ArchiveIOException(StringResources.GetString(1104398059));
		}
		if (hashcoding)
		{
			context.BlockSizes.SetDefault(blockSize);
		}
		else
		{
			context.BlockSizes.SetTileDefault(hdri, blockSize);
		}
		byte modeByte = input.ReadByte();
		layer.Mode = modeByte;
		int blockMode = modeByte;
		// A mode byte with any bit outside the six BitConstants flags is rejected and reported in
		// hex.
		if ((blockMode & ~(BitConstants.FlagOne | BitConstants.FlagTwo | BitConstants.FlagFour | BitConstants.FlagEight | BitConstants.FlagSixteen | BitConstants.FlagThirtyTwo)) != 0)
		{
			throw new ArchiveIOException(StringResources.GetString(1104397868) + Convert.ToString(blockMode, 16));
		}
		// A single mapping entry is read and shared by both directions.
		PropertyBagBase[] horizontal = new PropertyBagBase[1] { ReadMappingEntry(input, layer.FilterIds) };
		PropertyBagBase[] vertical = new PropertyBagBase[1] { horizontal[0] };
		PropertyBagBase[][] filters = new PropertyBagBase[2][] { horizontal, vertical };
		List<int>[] partitions = new List<int>[2];
		partitions[0] = new List<int>(10);
		partitions[1] = new List<int>(10);
		// Without explicit sizes, 65535 supplies nibbles of 15 for both directions, so the one
		// partition is 1 << 15 = 32768 wide and high.
		int sizeByte = 65535;
		if (!customSizes)
		{
			int width = 1 << (sizeByte & 0xF);
			partitions[0].Add(width);
			int height = 1 << ((sizeByte & 0xF0) >> 4);
			partitions[1].Add(height);
		}
		else
		{
			layer.Sizes = new int[levels + 1];
			// Reads levels + 1 bytes, with the low nibble as the width exponent and the high
			// nibble as the height exponent. For example, 0x87 gives width 128 and height 256.
			// Inserting at the front leaves the lists in reverse read order.
			for (int level = levels; level >= 0; level--)
			{
				sizeByte = input.ReadByte();
				layer.Sizes[levels - level] = sizeByte;
				int width = 1 << (sizeByte & 0xF);
				partitions[0].Insert(0, width);
				int height = 1 << ((sizeByte & 0xF0) >> 4);
				partitions[1].Insert(0, height);
			}
		}
		if (hashcoding)
		{
			context.Partitions.SetDefault(partitions);
		}
		else
		{
			context.Partitions.SetTileDefault(hdri, partitions);
		}
		// Left true after the section, so IsFlagBitsSet reports true from here on.
		customSizes = true;
		CheckEndOfSection(input, StringResources.GetString(1104397932));
		// Filters, levels, block mode, transform, layer count and order are stored together, as
		// the default or for tile hdri.
		if (hashcoding)
		{
			context.Filters.SetDefault(filters);
			context.Levels.SetDefault(levels);
			context.BlockStyles.SetDefault(blockMode);
			context.ColorTransforms.SetDefault(layer.Transform);
			context.LayerCounts.SetDefault(layer.LayerCount);
			context.ProgressionOrders.SetDefault(layer.Order);
		}
		else
		{
			context.Filters.SetTileDefault(hdri, filters);
			context.Levels.SetTileDefault(hdri, levels);
			context.BlockStyles.SetTileDefault(hdri, blockMode);
			context.ColorTransforms.SetTileDefault(hdri, layer.Transform);
			context.LayerCounts.SetTileDefault(hdri, layer.LayerCount);
			context.ProgressionOrders.SetTileDefault(hdri, layer.Order);
		}
	}

	/// <summary>
	/// Per-entry counterpart of ReadLayer. It reads an entry index below entryCount, then flags,
	/// level count, block size exponents, mode, one mapping entry and optional partition sizes.
	/// Everything is stored for that entry as the default or for tile hdri.
	/// </summary>
	private void ReadResidue(BinaryReader input, bool hashcoding, int hdri, int hdi)
	{
		SetupModel.ResidueSetup residue = model.CreateResidue();
		residue.Length = input.ReadUInt16();
		int index;
		if (entryCount < 257)
		{
			byte indexByte = input.ReadByte();
			residue.Index = indexByte;
			index = indexByte;
		}
		else
		{
			ushort indexShort = input.ReadUInt16();
			residue.Index = indexShort;
			index = indexShort;
		}
		if (index >= entryCount)
		{
			throw new ArchiveIOException(StringResources.GetString(1104399212));
		}
		byte flagByte = input.ReadByte();
		residue.Flags = flagByte;
		int flags = flagByte;
		// Only bit 0 is interpreted here, choosing between fixed and explicit partition sizes.
		if ((flags & 1) != 0)
		{
			customSizes = true;
			flags &= -2;
		}
		else
		{
			customSizes = false;
		}
		byte levelByte = input.ReadByte();
		residue.Levels = levelByte;
		int levels = levelByte;
		int[] blockSize = new int[2];
		residue.WidthExponent = input.ReadByte();
		// Same sizing rule and bounds as in ReadLayer: dimension = 1 << (exponent + 2).
		blockSize[0] = 1 << residue.WidthExponent + 2;
		if (blockSize[0] < BitConstants.DefaultStride || blockSize[0] > BitConstants.BufferLimit)
		{
			throw new ArchiveIOException(StringResources.GetString(1104398239));
		}
		residue.HeightExponent = input.ReadByte();
		blockSize[1] = 1 << residue.HeightExponent + 2;
		if (blockSize[1] < BitConstants.DefaultStride || blockSize[1] > BitConstants.BufferLimit)
		{
			throw new ArchiveIOException(StringResources.GetString(1104398291));
		}
		if (blockSize[0] * blockSize[1] > BitConstants.ChunkSize)
		{
			throw new ArchiveIOException(StringResources.GetString(1104398102));
		}
		if (hashcoding)
		{
			context.BlockSizes.SetEntryDefault(index, blockSize);
		}
		else
		{
			context.BlockSizes.SetTileEntry(hdri, index, blockSize);
		}
		byte modeByte = input.ReadByte();
		residue.Mode = modeByte;
		int blockMode = modeByte;
		if ((blockMode & ~(BitConstants.FlagOne | BitConstants.FlagTwo | BitConstants.FlagFour | BitConstants.FlagEight | BitConstants.FlagSixteen | BitConstants.FlagThirtyTwo)) != 0)
		{
			throw new ArchiveIOException(StringResources.GetString(1104398123) + Convert.ToString(blockMode, 16));
		}
		PropertyBagBase[] horizontal = new PropertyBagBase[1] { ReadMappingEntry(input, residue.FilterIds) };
		PropertyBagBase[] vertical = new PropertyBagBase[1] { horizontal[0] };
		PropertyBagBase[][] filters = new PropertyBagBase[2][] { horizontal, vertical };
		List<int>[] partitions = new List<int>[2];
		partitions[0] = new List<int>(10);
		partitions[1] = new List<int>(10);
		int sizeByte = 65535;
		if (!customSizes)
		{
			int width = 1 << (sizeByte & 0xF);
			partitions[0].Add(width);
			int height = 1 << ((sizeByte & 0xF0) >> 4);
			partitions[1].Add(height);
		}
		else
		{
			residue.Sizes = new int[levels + 1];
			// Reads levels + 1 size bytes with nibbles split as in ReadLayer, built front-first so
			// the lists end up in reverse read order.
			for (int level = levels; level >= 0; level--)
			{
				sizeByte = input.ReadByte();
				residue.Sizes[level] = sizeByte;
				int width = 1 << (sizeByte & 0xF);
				partitions[0].Insert(0, width);
				int height = 1 << ((sizeByte & 0xF0) >> 4);
				partitions[1].Insert(0, height);
			}
		}
		if (hashcoding)
		{
			context.Partitions.SetEntryDefault(index, partitions);
		}
		else
		{
			context.Partitions.SetTileEntry(hdri, index, partitions);
		}
		customSizes = true;
		CheckEndOfSection(input, StringResources.GetString(1104397932));
		// The residue is registered in the model only after its body has been read and checked for
		// leftover bytes.
		if (hashcoding)
		{
			model.Residues[StringResources.GetString(1104295957) + index] = residue;
			context.Filters.SetEntryDefault(index, filters);
			context.Levels.SetEntryDefault(index, levels);
			context.BlockStyles.SetEntryDefault(index, blockMode);
		}
		else
		{
			model.Residues[StringResources.GetString(1104344917) + hdri + StringResources.GetString(1104296023) + index] = residue;
			context.Filters.SetTileEntry(hdri, index, filters);
			context.Levels.SetTileEntry(hdri, index, levels);
			context.BlockStyles.SetTileEntry(hdri, index, blockMode);
		}
	}

	/// <summary>
	/// Reads progression changes, each as six ints: start level, start entry, end layer, end level,
	/// end entry and order. A tile section appends to any mapping already stored for that tile
	/// rather than replacing it.
	/// </summary>
	private void ReadMapping(BinaryReader input, bool hashcoding, int hdri, int hdi)
	{
		// With 256 or more entries, the entry fields are two bytes each.
		bool wideEntries = entryCount >= 256;
		int existing = 0;
		SetupModel.MappingSetup mapping;
		// In tile mode, an existing mapping for the tile is reused so its earlier records are
		// kept.
		if (hashcoding || model.Mappings[StringResources.GetString(1104344917) + hdri] == null)
		{
			mapping = model.CreateMapping();
		}
		else
		{
			mapping = model.Mappings[StringResources.GetString(1104344917) + hdri];
			existing = mapping.StartLevels.Length;
		}
		mapping.Length = input.ReadUInt16();
		// Each record has five fixed bytes plus two entry fields. For example, Length 16 with
		// one-byte entries gives (16 - 2) / 7 = 2 records.
		int added = (mapping.Length - 2) / (5 + (wideEntries ? 4 : 2));
		int total = existing + added;
		int[][] changes;
		// When appending, the earlier records are copied from the tile's stored ProgressionChanges
		// and from the mapping arrays into arrays sized for the total.
		if (existing != 0)
		{
			changes = new int[total][];
			for (int i = 0; i < total; i++)
			{
				changes[i] = new int[6];
			}
			int[] startLevels = new int[total];
			int[] startEntries = new int[total];
			int[] endLayers = new int[total];
			int[] endLevels = new int[total];
			int[] endEntries = new int[total];
			int[] orders = new int[total];
			int[][] previous = (int[][])context.ProgressionChanges.GetTileDefault(hdri);
			for (int j = 0; j < existing; j++)
			{
				changes[j] = previous[j];
				startLevels[j] = mapping.StartLevels[j];
				startEntries[j] = mapping.StartEntries[j];
				endLayers[j] = mapping.EndLayers[j];
				endLevels[j] = mapping.EndLevels[j];
				endEntries[j] = mapping.EndEntries[j];
				orders[j] = mapping.Orders[j];
			}
			mapping.StartLevels = startLevels;
			mapping.StartEntries = startEntries;
			mapping.EndLayers = endLayers;
			mapping.EndLevels = endLevels;
			mapping.EndEntries = endEntries;
			mapping.Orders = orders;
		}
		else
		{
			changes = new int[added][];
			for (int k = 0; k < added; k++)
			{
				changes[k] = new int[6];
			}
			mapping.StartLevels = new int[added];
			mapping.StartEntries = new int[added];
			mapping.EndLayers = new int[added];
			mapping.EndLevels = new int[added];
			mapping.EndEntries = new int[added];
			mapping.Orders = new int[added];
		}
		for (int i = existing; i < total; i++)
		{
			int value = (mapping.StartLevels[i] = input.ReadByte());
			changes[i][0] = value;
			if (wideEntries)
			{
				value = (mapping.StartEntries[i] = input.ReadUInt16());
				changes[i][1] = value;
			}
			else
			{
				value = (mapping.StartEntries[i] = input.ReadByte());
				changes[i][1] = value;
			}
			value = (mapping.EndLayers[i] = input.ReadUInt16());
			changes[i][2] = value;
			// The end layer must be at least 1, the end level must exceed the start level, and the
			// end entry must exceed the start entry. Failures name the tile and section.
			if (changes[i][2] < 1)
			{
				throw new ArchiveIOException(StringResources.GetString(1104397461) + hdri + StringResources.GetString(1104397532) + hdi);
			}
			value = (mapping.EndLevels[i] = input.ReadByte());
			changes[i][3] = value;
			if (changes[i][3] <= changes[i][0])
			{
				throw new ArchiveIOException(StringResources.GetString(1104397513) + hdri + StringResources.GetString(1104397532) + hdi);
			}
			if (wideEntries)
			{
				value = (mapping.EndEntries[i] = input.ReadUInt16());
				changes[i][4] = value;
			}
			else
			{
				int endEntry = (mapping.EndEntries[i] = input.ReadByte());
				if (endEntry == 0)
				{
					changes[i][4] = 0;
				}
				else
				{
					changes[i][4] = endEntry;
				}
			}
			if (changes[i][4] <= changes[i][1])
			{
				throw new ArchiveIOException(StringResources.GetString(1104397373) + hdri + StringResources.GetString(1104397532) + hdi);
			}
			value = (mapping.Orders[i] = input.ReadByte());
			changes[i][5] = value;
		}
		CheckEndOfSection(input, StringResources.GetString(1104397409));
		// The full change table, old and new records together, becomes the default or the tile's
		// value.
		if (hashcoding)
		{
			model.Mappings[StringResources.GetString(1104296160)] = mapping;
			context.ProgressionChanges.SetDefault(changes);
		}
		else
		{
			model.Mappings[StringResources.GetString(1104344917) + hdri] = mapping;
			context.ProgressionChanges.SetTileDefault(hdri, changes);
		}
	}

	/// <summary>
	/// Skips a section by reading its length, which counts its own two bytes, and seeking past the
	/// rest. It then logs at level 1. SkipTagB and SkipTagC differ only in their message.
	/// </summary>
	private void SkipTagA(BinaryReader input)
	{
		int length = input.ReadUInt16();
		long skipped = input.BaseStream.Position;
		skipped = input.BaseStream.Seek(length - 2, SeekOrigin.Current) - skipped;
		Diagnostics2.GetInstance().Log(1, StringResources.GetString(1104397712));
	}

	private void SkipTagB(BinaryReader input)
	{
		int length = input.ReadUInt16();
		long skipped = input.BaseStream.Position;
		skipped = input.BaseStream.Seek(length - 2, SeekOrigin.Current) - skipped;
		Diagnostics2.GetInstance().Log(1, StringResources.GetString(1104397758));
	}

	private void SkipTagC(BinaryReader input)
	{
		int length = input.ReadUInt16();
		long skipped = input.BaseStream.Position;
		skipped = input.BaseStream.Seek(length - 2, SeekOrigin.Current) - skipped;
		Diagnostics2.GetInstance().Log(1, StringResources.GetString(1104397764));
	}

	/// <summary>
	/// Reads a per-entry shift. The entry index must be below entryCount and only style 0 is
	/// accepted.
	/// </summary>
	private void ReadGain(BinaryReader input, bool hashcoding, int tn, int tiln)
	{
		SetupModel.GainSetup gain = model.CreateGain();
		gain.Length = input.ReadUInt16();
		ushort indexValue = ((entryCount < 257) ? input.ReadByte() : input.ReadUInt16());
		int index = indexValue;
		gain.Index = indexValue;
		if (index >= entryCount)
		{
			throw new ArchiveIOException(StringResources.GetString(1104397794) + index);
		}
		gain.Style = input.ReadByte();
		if (gain.Style != 0)
		{
			throw new ArchiveIOException(StringResources.GetString(1104397622));
		}
		// The gains table is created only when the first gain section arrives, sized by tiles and
		// entries.
		if (context.Gains == null)
		{
			context.Gains = new TypedRange(tileCount, entryCount, 2);
		}
		gain.Shift = input.ReadByte();
		if (hashcoding)
		{
			model.Gains[StringResources.GetString(1104295957) + index] = gain;
			context.Gains.SetEntryDefault(index, gain.Shift);
		}
		else
		{
			model.Gains[StringResources.GetString(1104344917) + tn + StringResources.GetString(1104296023) + index] = gain;
			context.Gains.SetTileEntry(tn, index, gain.Shift);
		}
		CheckEndOfSection(input, StringResources.GetString(1104397640));
	}

	/// <summary>
	/// Stores one packed-header chunk by its index byte. The array is sized by packedCount on first
	/// use, when the index list is also created and the packed-header default is set to true.
	/// </summary>
	private void ReadPackedHeader(BinaryReader Segm)
	{
		if (packedHeaders == null)
		{
			packedHeaders = new byte[packedCount][];
			packedIndices = new List<int>(10);
			context.PackedHeaders.SetDefault(true);
		}
		// Subtracting 3 removes the two length bytes and the index byte. An index at or beyond
		// packedCount is rejected, and a repeated index overwrites the earlier chunk.
		int length = Segm.ReadUInt16() - 3;
		int index = Segm.ReadByte();
		if (length < 0 || index >= packedHeaders.Length)
		{
			throw new ArchiveIOException(StringResources.GetString(1104397691));
		}
		packedHeaders[index] = new byte[length];
		Segm.BaseStream.Read(packedHeaders[index], 0, length);
		CheckEndOfSection(Segm, StringResources.GetString(1104397691));
	}

	/// <summary>
	/// Stores one tile-part header for tile xs and class blk. Nested arrays are created on demand
	/// from tileCount, ClassCounts[xs] and tilePartCounts[xs][blk], so those counts must be final
	/// before this runs.
	/// </summary>
	private void ReadTileHeader(BinaryReader Segm, int xs, int blk)
	{
		if (tileHeaders == null)
		{
			tileHeaders = new byte[tileCount][][][];
		}
		if (tileHeaders[xs] == null)
		{
			tileHeaders[xs] = new byte[ClassCounts[xs]][][];
		}
		if (tileHeaders[xs][blk] == null)
		{
			tileHeaders[xs][blk] = new byte[tilePartCounts[xs][blk]][];
		}
		ushort length = Segm.ReadUInt16();
		int index = Segm.ReadByte();
		// Length counts the two length bytes and the index byte, so at least 3 is required and the
		// payload is length - 3.
		if (length < 3 || index >= tileHeaders[xs][blk].Length)
		{
			throw new ArchiveIOException(StringResources.GetString(1104397674));
		}
		byte[] data = new byte[length - 3];
		Segm.BaseStream.Read(data, 0, data.Length);
		tileHeaders[xs][blk][index] = data;
		CheckEndOfSection(Segm, StringResources.GetString(1104397674));
		context.PackedHeaders.SetTileDefault(xs, true);
	}

	/// <summary>
	/// Handles one tag in the main header: it enforces tag order and uniqueness, sets a foundFlags
	/// bit, and buffers the body under a section key.
	/// </summary>
	private void ReadMainTag(short mc, ByteReader input)
	{
		// While no flag is set, the only tag accepted is -175.
		if (foundFlags == 0 && mc != -175)
		{
			throw new ArchiveIOException(StringResources.GetString(1104396933) + Convert.ToString(mc, 16));
		}
		string text = string.Empty;
		if (sections == null)
		{
			sections = new Dictionary<string, byte[]>();
		}
		switch (mc)
		{
		case -175:
			// Single-use tags throw when their bit is already set. Repeatable tags (-173, -163,
			// -162, -160 and -156) instead take the next number from their counter as the key
			// suffix.
			if ((foundFlags & 1) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104396975));
			}
			foundFlags |= 1;
			text = StringResources.GetString(1104397027);
			break;
		case -174:
			if ((foundFlags & 2) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104397206));
			}
			foundFlags |= 2;
			text = StringResources.GetString(1104397218);
			break;
		case -173:
			foundFlags |= 4;
			text = StringResources.GetString(1104397268) + residueCount++;
			break;
		case -171:
			if ((foundFlags & 0x10) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104397178));
			}
			foundFlags |= 16;
			break;
		case -169:
			if ((foundFlags & 0x20) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104396470));
			}
			Diagnostics2.GetInstance().Log(2, StringResources.GetString(1104396482));
			foundFlags |= 32;
			text = StringResources.GetString(1104396300);
			break;
		// Tags -168, -159, -109 and -39 are not accepted in the main header and throw here.
		// WriteSectionTag accepts -168, -159 and -109.
		case -168:
			throw new ArchiveIOException(StringResources.GetString(1104396412));
		case -164:
			if ((foundFlags & 8) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104397278));
			}
			foundFlags |= 8;
			text = StringResources.GetString(1104397290);
			break;
		case -163:
			foundFlags |= 256;
			text = StringResources.GetString(1104397084) + floorCount++;
			break;
		case -162:
			foundFlags |= 0x200;
			text = StringResources.GetString(1104397062) + gainCount++;
			break;
		case -161:
			if ((foundFlags & 0x400) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104396342));
			}
			foundFlags |= 1024;
			text = StringResources.GetString(1104396362);
			break;
		case -160:
			foundFlags |= 16384;
			text = StringResources.GetString(1104397168) + packedCount++;
			break;
		case -159:
			throw new ArchiveIOException(StringResources.GetString(1104396701));
		case -157:
			if ((foundFlags & 0x10000) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104397106));
			}
			foundFlags |= 65536;
			text = StringResources.GetString(1104397134);
			break;
		case -156:
			foundFlags |= 0x800;
			text = StringResources.GetString(1104397064) + rawBlockCount++;
			break;
		// -112 ends the main header. It returns before the length is read, so the constructor can
		// step back over the tag alone.
		case -112:
			if ((foundFlags & 0x40) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104396843));
			}
			foundFlags |= 64;
			return;
		case -109:
			throw new ArchiveIOException(StringResources.GetString(1104396821));
		case -39:
			throw new ArchiveIOException(StringResources.GetString(1104396810));
		default:
			// Unknown tags are logged in hex and their bodies are read. They are not stored,
			// because their key is the same resource string compared below.
			text = StringResources.GetString(1104396722);
			Diagnostics2.GetInstance().Log(2, StringResources.GetString(1104396704) + Convert.ToString(mc, 16) + StringResources.GetString(1104396744));
			break;
		}
		// Tags from -208 to -193 have no length field, so nothing more is read for them.
		if (mc < -208 || mc > -193)
		{
			// The length includes its own two bytes, which are rebuilt at the front of the buffer
			// high byte first. Each section reader starts by reading them as its Length.
			int length = input.ReadUnsignedShort();
			byte[] data = new byte[length];
			data[0] = (byte)(length >> 8);
			data[1] = (byte)length;
			input.ReadFully(data, 2, length - 2);
			if (!text.Equals(StringResources.GetString(1104396722)))
			{
				sections[text] = data;
			}
		}
	}

	/// <summary>
	/// Per-tile version of ReadMainTag. Main-only tags throw, and -159 counts tile parts for tile
	/// xs and class blk. -109 sets bit 0x2000 and returns without reading a length; every other tag
	/// has its length-prefixed body buffered.
	/// </summary>
	public void WriteSectionTag(short mc, ByteReader input, int xs, int blk)
	{
		string text = string.Empty;
		if (sections == null)
		{
			sections = new Dictionary<string, byte[]>();
		}
		switch (mc)
		{
		case -175:
			throw new ArchiveIOException(StringResources.GetString(1104396602));
		case -174:
			if ((foundFlags & 2) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104404214));
			}
			foundFlags |= 2;
			text = StringResources.GetString(1104397218);
			break;
		case -173:
			foundFlags |= 4;
			text = StringResources.GetString(1104397268) + residueCount++;
			break;
		case -171:
			throw new ArchiveIOException(StringResources.GetString(1104396642));
		case -169:
			throw new ArchiveIOException(StringResources.GetString(1104404110));
		// -168 is allowed only while bit 0x20 is clear. It is logged and its body is read but not
		// stored.
		case -168:
			if ((foundFlags & 0x20) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104404446));
			}
			Diagnostics2.GetInstance().Log(2, StringResources.GetString(1104404248));
			text = StringResources.GetString(1104396722);
			break;
		case -164:
			if ((foundFlags & 8) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104403977));
			}
			foundFlags |= 8;
			text = StringResources.GetString(1104397290);
			break;
		case -163:
			foundFlags |= 256;
			text = StringResources.GetString(1104397084) + floorCount++;
			break;
		case -162:
			foundFlags |= 0x200;
			text = StringResources.GetString(1104397062) + gainCount++;
			break;
		case -161:
			if ((foundFlags & 0x400) != 0)
			{
				throw new ArchiveIOException(StringResources.GetString(1104404383));
			}
			foundFlags |= 1024;
			text = StringResources.GetString(1104396362);
			break;
		case -160:
			throw new ArchiveIOException(StringResources.GetString(1104404138));
		case -159:
			foundFlags |= 32768;
			// The count array for the tile is created on first use from ClassCounts[xs]. The
			// post-increment makes the keys 0, 1, 2... for each class.
			if (tilePartCounts == null)
			{
				tilePartCounts = new int[tileCount][];
			}
			if (tilePartCounts[xs] == null)
			{
				tilePartCounts[xs] = new int[ClassCounts[xs]];
			}
			text = StringResources.GetString(1104404373) + tilePartCounts[xs][blk]++;
			break;
		case -157:
			throw new ArchiveIOException(StringResources.GetString(1104404032));
		case -156:
			foundFlags |= 0x800;
			text = StringResources.GetString(1104397064) + rawBlockCount++;
			break;
		case -112:
			throw new ArchiveIOException(StringResources.GetString(1104396768));
		case -109:
			foundFlags |= 8192;
			return;
		case -39:
			throw new ArchiveIOException(StringResources.GetString(1104396614));
		default:
			text = StringResources.GetString(1104396722);
			Diagnostics2.GetInstance().Log(2, StringResources.GetString(1104396704) + Convert.ToString(mc, 16) + StringResources.GetString(1104404313) + xs + StringResources.GetString(1104404324));
			break;
		}
		int length = input.ReadUnsignedShort();
		byte[] data = new byte[length];
		data[0] = (byte)(length >> 8);
		data[1] = (byte)length;
		input.ReadFully(data, 2, length - 2);
		if (!text.Equals(StringResources.GetString(1104396722)))
		{
			sections[text] = data;
		}
	}

	/// <summary>
	/// Decodes buffered main sections in dependency order. The header creates context, layer sets
	/// the default level counts that the codebook reads, and residues set the per-entry levels that
	/// floors read. Raw blocks, map table, gains, mapping and packed headers fill the rest.
	/// </summary>
	private void ParseMainSections()
	{
		if ((foundFlags & 1) != 0)
		{
			MemoryStream input = new MemoryStream(sections[StringResources.GetString(1104397027)]);
			ReadHeader(new BinaryReader(input));
		}
		if ((foundFlags & 0x800) != 0)
		{
			// Keys are rebuilt from 0 to count - 1, which matches the suffixes assigned in
			// ReadMainTag.
			for (int i = 0; i < rawBlockCount; i++)
			{
				MemoryStream input2 = new MemoryStream(sections[StringResources.GetString(1104397064) + i]);
				ReadRawBlock(new BinaryReader(input2), true, 0, i);
			}
		}
		if ((foundFlags & 0x10000) != 0)
		{
			MemoryStream input3 = new MemoryStream(sections[StringResources.GetString(1104397134)]);
			ReadMapTable(new BinaryReader(input3));
		}
		if ((foundFlags & 2) != 0)
		{
			MemoryStream input4 = new MemoryStream(sections[StringResources.GetString(1104397218)]);
			ReadLayer(new BinaryReader(input4), true, 0, 0);
		}
		if ((foundFlags & 4) != 0)
		{
			for (int j = 0; j < residueCount; j++)
			{
				MemoryStream input5 = new MemoryStream(sections[StringResources.GetString(1104397268) + j]);
				ReadResidue(new BinaryReader(input5), true, 0, 0);
			}
		}
		if ((foundFlags & 0x200) != 0)
		{
			for (int k = 0; k < gainCount; k++)
			{
				MemoryStream input6 = new MemoryStream(sections[StringResources.GetString(1104397062) + k]);
				ReadGain(new BinaryReader(input6), true, 0, 0);
			}
		}
		if ((foundFlags & 8) != 0)
		{
			MemoryStream input7 = new MemoryStream(sections[StringResources.GetString(1104397290)]);
			ReadCodebook(new BinaryReader(input7), true, 0, 0);
		}
		if ((foundFlags & 0x100) != 0)
		{
			for (int l = 0; l < floorCount; l++)
			{
				MemoryStream input8 = new MemoryStream(sections[StringResources.GetString(1104397084) + l]);
				ReadFloor(new BinaryReader(input8), true, 0, 0);
			}
		}
		if ((foundFlags & 0x400) != 0)
		{
			MemoryStream input9 = new MemoryStream(sections[StringResources.GetString(1104396362)]);
			ReadMapping(new BinaryReader(input9), true, 0, 0);
		}
		if ((foundFlags & 0x4000) != 0)
		{
			for (int m = 0; m < packedCount; m++)
			{
				MemoryStream input10 = new MemoryStream(sections[StringResources.GetString(1104397168) + m]);
				ReadPackedHeader(new BinaryReader(input10));
			}
		}
		// Dropping the buffers means any later lookup needs new tags to recreate the dictionary.
		sections = null;
	}

	/// <summary>
	/// Decodes one tile's buffered sections into tile-specific context slots, after its tags have
	/// arrived through WriteSectionTag. ResetCounters must run first, so that flags and counters
	/// describe only this tile's tags. Tile-part headers are read last, using the count recorded
	/// for tile xs and class blk.
	/// </summary>
	public void ParseSectionsFor(int xs, int blk)
	{
		if ((foundFlags & 2) != 0)
		{
			MemoryStream input = new MemoryStream(sections[StringResources.GetString(1104397218)]);
			ReadLayer(new BinaryReader(input), false, xs, blk);
		}
		if ((foundFlags & 4) != 0)
		{
			for (int i = 0; i < residueCount; i++)
			{
				MemoryStream input2 = new MemoryStream(sections[StringResources.GetString(1104397268) + i]);
				ReadResidue(new BinaryReader(input2), false, xs, blk);
			}
		}
		if ((foundFlags & 0x200) != 0)
		{
			for (int j = 0; j < gainCount; j++)
			{
				MemoryStream input3 = new MemoryStream(sections[StringResources.GetString(1104397062) + j]);
				ReadGain(new BinaryReader(input3), false, xs, blk);
			}
		}
		if ((foundFlags & 8) != 0)
		{
			MemoryStream input4 = new MemoryStream(sections[StringResources.GetString(1104397290)]);
			ReadCodebook(new BinaryReader(input4), false, xs, blk);
		}
		if ((foundFlags & 0x100) != 0)
		{
			for (int k = 0; k < floorCount; k++)
			{
				MemoryStream input5 = new MemoryStream(sections[StringResources.GetString(1104397084) + k]);
				ReadFloor(new BinaryReader(input5), false, xs, blk);
			}
		}
		if ((foundFlags & 0x400) != 0)
		{
			MemoryStream input6 = new MemoryStream(sections[StringResources.GetString(1104396362)]);
			ReadMapping(new BinaryReader(input6), false, xs, blk);
		}
		if ((foundFlags & 0x800) != 0)
		{
			for (int l = 0; l < rawBlockCount; l++)
			{
				MemoryStream input7 = new MemoryStream(sections[StringResources.GetString(1104397064) + l]);
				// Raw blocks take the tile number xs and their own index l as the key parts.
				ReadRawBlock(new BinaryReader(input7), false, xs, l);
			}
		}
		if ((foundFlags & 0x8000) != 0)
		{
			for (int m = 0; m < tilePartCounts[xs][blk]; m++)
			{
				MemoryStream input8 = new MemoryStream(sections[StringResources.GetString(1104404373) + m]);
				ReadTileHeader(new BinaryReader(input8), xs, blk);
			}
		}
		sections = null;
	}

	/// <summary>
	/// Checks 'C'-prefixed options, reads two booleans and a size from the option map, and builds
	/// an OutputNode over the shared context.
	/// </summary>
	public DecoderNode CreateDecoderNode(DecodeSource bs, OptionMap mode)
	{
		mode.CheckPrefix('C', OptionMap.FirstElements(DecoderNode.GetOptionInfo()));
		bool jpegRegionDecoding = mode.GetBool(StringResources.GetString(1104404335));
		bool hdrPartialReading = mode.GetBool(StringResources.GetString(1104403601));
		int partSize = mode.GetInt(StringResources.GetString(1104289756));
		return new OutputNode(bs, context, jpegRegionDecoding, hdrPartialReading, partSize);
	}

	public ChannelLayout ApplyFilterA(ChannelLayout img, BoxSource type)
	{
		return ChannelTransform.Apply(img, type);
	}

	public ChannelLayout ApplyFilterB(ChannelLayout img, BoxSource type)
	{
		return FilterTwo.Apply(img, type);
	}

	public ChannelLayout ApplyFilterC(ChannelLayout img, BoxSource type)
	{
		return FilterThree.Apply(img, type);
	}

	public ChannelLayout ApplyFilterD(ChannelLayout img, BoxSource type)
	{
		return ChromaSubsamplingFilter.Create(img, type);
	}

	public CodecBase CreateCodec(ChannelInfo id, OptionMap mode, DecodeContext rgm)
	{
		return CodecBase.Create(id, mode, rgm);
	}

	/// <summary>
	/// Keeps only bits 0x20 and 0x4000 (16416 = 0x4000 | 0x20) and zeroes the repeatable-section
	/// counters. packedCount and tilePartCounts are not reset.
	/// </summary>
	public void ResetCounters()
	{
		foundFlags &= 16416;
		residueCount = 0;
		floorCount = 0;
		rawBlockCount = 0;
		gainCount = 0;
	}

	public override string ToString()
	{
		return description;
	}

	/// <summary>
	/// Builds every tile's header stream on the first call and caches them, then returns a fresh
	/// stream over a copy of tile c's bytes. Callers therefore never move or change the cached
	/// stream.
	/// </summary>
	public MemoryStream BuildPacketStream(int c)
	{
		if (packetStreams == null)
		{
			packetStreams = new MemoryStream[tileCount];
			for (int tile = tileCount - 1; tile >= 0; tile--)
			{
				packetStreams[tile] = new MemoryStream();
			}
			if (packedCount == 0)
			{
				// Without packed headers, each tile's parts are concatenated in class, then part,
				// order. Every counted part must have been stored by ReadTileHeader.
				for (int tile = tileCount - 1; tile >= 0; tile--)
				{
					for (int part = 0; part < ClassCounts[tile]; part++)
					{
						for (int j = 0; j < tilePartCounts[tile][part]; j++)
						{
							byte[] header = tileHeaders[tile][part][j];
							packetStreams[tile].Write(header, 0, header.Length);
						}
					}
				}
			}
			else
			{
				// With packed headers, all chunks are joined in index order and read as records.
				// Each record is a 4-byte big-endian length followed by that many bytes, appended
				// to the tile named by the next recorded index.
				int count = packedIndices.Count;
				MemoryStream combined = new MemoryStream();
				for (int k = 0; k < packedCount; k++)
				{
					byte[] packed = packedHeaders[k];
					combined.Write(packed, 0, packed.Length);
				}
				MemoryStream memoryStream = new MemoryStream(combined.ToArray());
				for (int n = 0; n < count; n++)
				{
					int index = packedIndices[n];
					// For example, bytes 00 00 01 00 give a length of 256.
					int length = (memoryStream.ReadByte() << 24) | (memoryStream.ReadByte() << 16) | (memoryStream.ReadByte() << 8) | memoryStream.ReadByte();
					// A record whose tile index is out of range, or whose length runs past the
					// joined data, is rejected.
					if (index < 0 || index >= packetStreams.Length || length < 0 || length > memoryStream.Length - memoryStream.Position)
					{
						throw new ArchiveIOException(StringResources.GetString(1104397691));
					}
					byte[] header = new byte[length];
					memoryStream.Read(header, 0, header.Length);
					packetStreams[index].Write(header, 0, header.Length);
				}
			}
		}
		return new MemoryStream(packetStreams[c].ToArray());
	}
}
