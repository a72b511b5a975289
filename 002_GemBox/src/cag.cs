/*
 * Groups several unrelated internal types used by the document and rendering pipeline.
 * GroupDecoder reads one symbol-dictionary segment from a Jbig2SegmentReader: it pulls input
 * bitmaps from referred segments, decodes new bitmaps in height classes, then selects the exported
 * ones by alternating run lengths. The other types are small helpers: a background-mode metafile
 * record, a linear resampler for lookup tables, a record that copies a zero-terminated byte
 * string, and a struct that measures glyph bounds on first request. CubicPathGeometry turns cubic
 * Bézier chains into point lists by adaptive subdivision. TableLoader2 positions a glyph pair by
 * joining an exit point to an entry point.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Decoding state lives in fields, so ReadHeader must run before the body of ProcessSamples reads
/// any counts or flags; later dictionaries that refer to this one read its groupCount, groups and
/// stored contexts.
/// </summary>
internal sealed class GroupDecoder : GeneratorBase
{
	/// <summary>
	/// Number of bitmaps this segment exports, read from the header; it is also the length of
	/// groups after decoding.
	/// </summary>
	private int groupCount;

	/// <summary>
	/// Number of new bitmaps this segment itself decodes, read from the header, as opposed to those
	/// taken from referred segments.
	/// </summary>
	private int symbolCount;

	/// <summary>
	/// Exported bitmaps, filled at the end of ProcessSamples; referring dictionaries copy these
	/// into their own symbol tables.
	/// </summary>
	private BlockDecoder[] groups;

	/// <summary>
	/// Contexts that a later dictionary passes back to colorReader.ayzy when its context-used flag
	/// is set; the matching refinement contexts follow the same rule through ayzz.
	/// </summary>
	private IntBuffer genericContexts;

	private IntBuffer refinementContexts;

	/// <summary>
	/// Pixel offsets read by ReadHeader: four x/y pairs for template 0, otherwise only the first
	/// pair; they are passed to every generic decode through aesz.
	/// </summary>
	private short[] templateX = new short[4];

	private short[] templateY = new short[4];

	/// <summary>
	/// Two refinement pixel offset pairs, read only when refinement is on and the refinement
	/// template is 0.
	/// </summary>
	private short[] refinementTemplateX = new short[2];

	private short[] refinementTemplateY = new short[2];

	/// <summary>
	/// Holds the 16-bit header flags once ReadHeader calls SetPosition; each named field is then
	/// read through aksp.
	/// </summary>
	private FlagsWriter flags = new FlagsWriter();

	public GroupDecoder(Jbig2SegmentReader reader)
		: base(reader)
	{
	}

	public override void ProcessSamples()
	{
		if (Jbig2SegmentReader.DebugEnabled)
		{
			Console.WriteLine(ResourceStrings.ResolveString(1898386998));
		}
		// The header must come first: it sets the flags, the exported and new counts, and the
		// template offsets that everything below relies on.
		ReadHeader();
		int referredCount = currentBlock.bcdp();
		int[] referredSegments = currentBlock.bcdk();
		int inputSymbolCount = 0;
		// First pass only sums the sizes of referred dictionaries, so the combined symbol table
		// can be allocated with its exact length.
		for (long index = 0L; index < referredCount; index++)
		{
			GeneratorBase segment = source.FindSegmentByNumber(referredSegments[index]);
			if (segment.GetCurrentBlock().bcdl() == 0)
			{
				inputSymbolCount += ((GroupDecoder)segment).groupCount;
			}
		}
		// A dictionary cannot export more bitmaps than it can see, which is its inputs plus its
		// new ones.
		if (groupCount > (long)inputSymbolCount + symbolCount)
		{
			throw new InvalidDataException();
		}
		int codeLength = 0;
		// Finds the bits needed to name any symbol, the smallest n with 2^n >= total. For a total
		// of 5, limit goes 1, 2, 4, so codeLength is 3; a total of 0 or 1 gives 0.
		for (long limit = 1L; limit < inputSymbolCount + symbolCount; limit <<= 1)
		{
			codeLength++;
		}
		// Input bitmaps fill the front of the table in reference order, and new bitmaps go at
		// inputSymbolCount + their decode index, so refinement can point at either.
		BlockDecoder[] symbols = new BlockDecoder[inputSymbolCount + symbolCount];
		long symbolIndex = 0L;
		GroupDecoder lastDictionary = null;
		// lastDictionary ends as the last referred dictionary, and only its stored contexts can be
		// reused below.
		for (long index = 0L; index < referredCount; index++)
		{
			GeneratorBase segment = source.FindSegmentByNumber(referredSegments[index]);
			if (segment.GetCurrentBlock().bcdl() == 0)
			{
				lastDictionary = (GroupDecoder)segment;
				for (long inputIndex = 0L; inputIndex < lastDictionary.groupCount; inputIndex++)
				{
					symbols[symbolIndex++] = lastDictionary.groups[inputIndex];
				}
			}
		}
		long[,] heightTable = null;
		long[,] widthTable = null;
		long[,] sizeTable = null;
		long[,] aggregateTable = null;
		// Every decoding choice below depends on these flag fields, so they are read once and kept
		// for the decode loops.
		bool huffman = flags.aksp(ResourceStrings.ResolveString(1898385780)) != 0;
		int heightSelection = flags.aksp(ResourceStrings.ResolveString(1898385819));
		int widthSelection = flags.aksp(ResourceStrings.ResolveString(1898385796));
		int sizeSelection = flags.aksp(ResourceStrings.ResolveString(1898385845));
		int aggregateSelection = flags.aksp(ResourceStrings.ResolveString(1898385827));
		// Selection 0 or 1 picks one of the fixed PartitionReader tables; any other value leaves
		// that table null.
		if (huffman)
		{
			if (heightSelection == 0)
			{
				heightTable = PartitionReader.tgk;
			}
			else if (heightSelection == 1)
			{
				heightTable = PartitionReader.tgl;
			}
			if (widthSelection == 0)
			{
				widthTable = PartitionReader.tgi;
			}
			else if (widthSelection == 1)
			{
				widthTable = PartitionReader.tgj;
			}
			if (sizeSelection == 0)
			{
				sizeTable = PartitionReader.tgh;
			}
			if (aggregateSelection == 0)
			{
				aggregateTable = PartitionReader.tgh;
			}
		}
		int contextUsed = flags.aksp(ResourceStrings.ResolveString(1898385866));
		int template = flags.aksp(ResourceStrings.ResolveString(1898386968));
		// In arithmetic mode the decoders start either from the last dictionary's saved contexts
		// or from fresh ones; ayzx then sets the symbol-id width and azaa starts decoding.
		if (!huffman)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				colorReader.ayzy(template, lastDictionary.genericContexts);
			}
			else
			{
				colorReader.ayzy(template, null);
			}
			colorReader.ayzx(codeLength);
			colorReader.azaa();
		}
		int refinement = flags.aksp(ResourceStrings.ResolveString(1898385770));
		int refinementTemplate = flags.aksp(ResourceStrings.ResolveString(1898386954));
		if (refinement != 0)
		{
			if (contextUsed != 0 && lastDictionary != null)
			{
				colorReader.ayzz(refinementTemplate, lastDictionary.refinementContexts);
			}
			else
			{
				colorReader.ayzz(refinementTemplate, null);
			}
		}
		// Widths are kept only so that, in Huffman mode without refinement, the shared bitmap of a
		// height class can be split into single symbols.
		long[] widths = new long[symbolCount];
		long classHeight = 0L;
		long decoded = 0L;
		// Each pass of this loop is one height class: read a height change, then a run of widths
		// until an invalid code ends the class.
		while (decoded < symbolCount)
		{
			// Heights are delta coded: classHeight grows by each deltaHeight. A class that would
			// drop to zero or below is only logged when debugging is on.
			long deltaHeight = huffman
				? alphaReader.tgw(heightTable).GetTimestamp()
				: colorReader.azab(colorReader.ayyx).GetTimestamp();
			if (deltaHeight < 0L && -deltaHeight >= classHeight && Jbig2SegmentReader.DebugEnabled)
			{
				Console.WriteLine(ResourceStrings.ResolveString(1898387013));
			}
			classHeight += deltaHeight;
			long symbolWidth = 0L;
			long totalWidth = 0L;
			// Remembers where this class began, so its slices of the shared bitmap can be stored
			// at the right symbol slots afterwards.
			long firstIndex = decoded;
			while (true)
			{
				LengthFlag deltaWidth = huffman
					? alphaReader.tgw(widthTable)
					: colorReader.azab(colorReader.ayyy);
				// An invalid width code marks the end of the current height class.
				if (!deltaWidth.IsValid())
				{
					break;
				}
				// A width for more symbols than the header declared would overrun widths and the
				// symbol table, so the data is rejected.
				if (decoded >= symbolCount)
				{
					throw new InvalidDataException();
				}
				long widthStep = deltaWidth.GetTimestamp();
				if (widthStep < 0L && -widthStep >= symbolWidth && Jbig2SegmentReader.DebugEnabled)
				{
					Console.WriteLine(ResourceStrings.ResolveString(1898387085));
				}
				symbolWidth += widthStep;
				// Huffman without refinement only collects widths here; the pixels arrive later as
				// one shared bitmap for the whole class.
				if (huffman && refinement == 0)
				{
					widths[decoded] = symbolWidth;
					totalWidth += symbolWidth;
				}
				else if (refinement == 1)
				{
					long instanceCount = huffman
						? alphaReader.tgw(aggregateTable).GetTimestamp()
						: colorReader.azab(colorReader.ayza).GetTimestamp();
					// A count of 1 refines a single existing symbol; any other count builds the
					// bitmap from that many placed symbols through aetb.
					if (instanceCount == 1L)
					{
						long referenceId;
						long offsetX;
						long offsetY;
						if (huffman)
						{
							referenceId = source.ReadAt(codeLength);
							offsetX = alphaReader.tgw(PartitionReader.tgv).GetTimestamp();
							offsetY = alphaReader.tgw(PartitionReader.tgv).GetTimestamp();
							// After reading the Huffman-coded id and offsets, the reader is
							// byte-aligned and the arithmetic decoder restarted before the
							// refinement decode.
							source.AlignReader();
							colorReader.azaa();
						}
						else
						{
							referenceId = (int)colorReader.azac(codeLength, colorReader.ayzk);
							offsetX = colorReader.azab(colorReader.ayzf).GetTimestamp();
							offsetY = colorReader.azab(colorReader.ayzg).GetTimestamp();
						}
						// A refinement may only name a symbol that already exists: one of the
						// inputs or a new one decoded earlier. For 4 inputs and 2 decoded so far,
						// ids 0..5 pass.
						if (referenceId < 0L || referenceId >= inputSymbolCount + decoded)
						{
							throw new InvalidDataException();
						}
						BlockDecoder reference = symbols[referenceId];
						// The new bitmap takes the current width and class height and is refined
						// from reference, moved by offsetX and offsetY.
						BlockDecoder refined = new BlockDecoder(symbolWidth, classHeight, colorReader, alphaReader, modeReader);
						refined.aeta(refinementTemplate, false, reference, offsetX, offsetY, refinementTemplateX, refinementTemplateY);
						symbols[inputSymbolCount + decoded] = refined;
					}
					else
					{
						// Aggregate bitmaps are built with fixed PartitionReader tables and can
						// use every symbol so far, inputs plus inputSymbolCount + decoded.
						BlockDecoder aggregate = new BlockDecoder(symbolWidth, classHeight, colorReader, alphaReader, modeReader);
						aggregate.aetb(huffman, true, instanceCount, 0L, inputSymbolCount + decoded, null, codeLength, symbols, 0, 0, false, 1, 0, PartitionReader.tgm, PartitionReader.tgo, PartitionReader.tgr, PartitionReader.tgv, PartitionReader.tgv, PartitionReader.tgv, PartitionReader.tgv, PartitionReader.tgh, refinementTemplate, refinementTemplateX, refinementTemplateY, source);
						symbols[inputSymbolCount + decoded] = aggregate;
					}
				}
				else
				{
					// Arithmetic mode without refinement: each symbol is its own generic region of
					// symbolWidth by classHeight.
					BlockDecoder generic = new BlockDecoder(symbolWidth, classHeight, colorReader, alphaReader, modeReader);
					generic.aesz(false, template, false, false, null, templateX, templateY, 0L);
					symbols[inputSymbolCount + decoded] = generic;
				}
				decoded++;
			}
			// Once the class ends, its symbols are read as one bitmap whose width is the sum of
			// their widths, then cut apart.
			if (huffman && refinement == 0)
			{
				long bitmapSize = alphaReader.tgw(sizeTable).GetTimestamp();
				source.AlignReader();
				BlockDecoder collective = new BlockDecoder(totalWidth, classHeight, colorReader, alphaReader, modeReader);
				// A size of 0 means raw rows follow, packed most significant bit first; any other
				// size is passed to aesz as the byte length of coded data.
				if (bitmapSize == 0L)
				{
					// Each row takes ceil(totalWidth / 8) bytes; only the top remainder bits of
					// the last byte are pixels. For width 10, rowBytes is 2 and the last byte
					// gives bits 7 and 6.
					long remainder = totalWidth % 8L;
					long rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					short[] raw = new short[classHeight * (totalWidth + 7L >> 3)];
					source.ReadShorts(raw);
					short[][] rows = new short[classHeight][];
					int rawIndex = 0;
					// Splits the flat buffer into rows of rowBytes, in the same order in which
					// they were read.
					for (int row = 0; row < classHeight; row++)
					{
						rows[row] = new short[rowBytes];
						for (int column = 0; column < rowBytes; column++)
						{
							rows[row][column] = raw[rawIndex];
							rawIndex++;
						}
					}
					long y = 0L;
					long x = 0L;
					for (int row = 0; row < classHeight; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							// The last byte of a row may be partly padding, and finishing it also
							// moves to the next row and resets x.
							if (column == rowBytes - 1L)
							{
								short lastByte = rows[row][column];
								// With remainder 0 all eight bits are used; otherwise the loop
								// stops at bit 8 - remainder, so exactly remainder pixels are set.
								for (int bit = 7; bit >= (remainder == 0 ? 0 : 8 - remainder); bit--)
								{
									short mask = (short)(1 << bit);
									long pixel = (lastByte & mask) >> bit;
									collective.aetk(x, y, pixel);
									x++;
								}
								y++;
								x = 0L;
							}
							else
							{
								short currentByte = rows[row][column];
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									long pixel = (currentByte & mask) >> bit;
									collective.aetk(x, y, pixel);
									x++;
								}
							}
						}
					}
				}
				else
				{
					collective.aesz(true, 0, false, false, null, null, null, bitmapSize);
				}
				// Cuts the shared bitmap left to right. For widths 3 and 5, the first symbol
				// covers x 0..2 and the second starts at offset 3.
				long offset = 0L;
				for (; firstIndex < decoded; firstIndex++)
				{
					symbols[inputSymbolCount + firstIndex] = collective.aetj(offset, 0L, widths[firstIndex], classHeight);
					offset += widths[firstIndex];
				}
			}
		}
		// Export runs alternate, starting with a run that is not exported. For 2 inputs and 3 new
		// symbols, runs 2 and 3 skip the inputs and export the new ones.
		groups = new BlockDecoder[groupCount];
		long exportIndex = 0L;
		long position = 0L;
		bool exporting = false;
		while (position < inputSymbolCount + symbolCount)
		{
			long runLength = huffman
				? alphaReader.tgw(PartitionReader.tgh).GetTimestamp()
				: colorReader.azab(colorReader.ayyz).GetTimestamp();
			// A run may not pass the end of the table, and an exported run may not exceed the
			// remaining export slots.
			if (runLength < 0L || runLength > inputSymbolCount + symbolCount - position || (exporting && runLength > groupCount - exportIndex))
			{
				throw new InvalidDataException();
			}
			if (exporting)
			{
				for (int run = 0; run < runLength; run++)
				{
					groups[exportIndex++] = symbols[position++];
				}
			}
			else
			{
				position += runLength;
			}
			// Runs always switch between skipping and exporting, whatever their length, zero
			// included.
			exporting = !exporting;
		}
		// When set in arithmetic mode, the contexts are kept so a later dictionary can continue
		// from this one's decoder state.
		int retainContexts = flags.aksp(ResourceStrings.ResolveString(1898385911));
		if (!huffman && retainContexts == 1)
		{
			genericContexts = genericContexts.Clone();
			if (refinement == 1)
			{
				refinementContexts = refinementContexts.Clone();
			}
		}
		// Leaves the reader on a byte boundary for the next segment.
		source.AlignReader();
	}

	/// <summary>
	/// Reads the flags, the template offsets they require, and the two counts, all in stream order;
	/// the order must match the segment layout.
	/// </summary>
	private void ReadHeader()
	{
		short[] flagBytes = new short[2];
		source.ReadShorts(flagBytes);
		// The two bytes form one 16-bit value through IndexMath.ReadInt16; every later flag read
		// depends on it.
		int flagValue = IndexMath.ReadInt16(flagBytes);
		flags.SetPosition(flagValue);
		if (Jbig2SegmentReader.DebugEnabled)
		{
			Console.WriteLine(ResourceStrings.ResolveString(1898386369) + flagValue.ToString());
		}
		int huffman = flags.aksp(ResourceStrings.ResolveString(1898385780));
		int template = flags.aksp(ResourceStrings.ResolveString(1898386968));
		// Offsets are present only in arithmetic mode: template 0 carries four pairs and the other
		// templates one pair.
		if (huffman == 0)
		{
			if (template == 0)
			{
				templateX[0] = ReadSignedByte();
				templateY[0] = ReadSignedByte();
				templateX[1] = ReadSignedByte();
				templateY[1] = ReadSignedByte();
				templateX[2] = ReadSignedByte();
				templateY[2] = ReadSignedByte();
				templateX[3] = ReadSignedByte();
				templateY[3] = ReadSignedByte();
			}
			else
			{
				templateX[0] = ReadSignedByte();
				templateY[0] = ReadSignedByte();
			}
		}
		int refinement = flags.aksp(ResourceStrings.ResolveString(1898385770));
		int refinementTemplate = flags.aksp(ResourceStrings.ResolveString(1898386954));
		// Refinement offsets are present only when refinement is on and its template is 0.
		if (refinement != 0 && refinementTemplate == 0)
		{
			refinementTemplateX[0] = ReadSignedByte();
			refinementTemplateY[0] = ReadSignedByte();
			refinementTemplateX[1] = ReadSignedByte();
			refinementTemplateY[1] = ReadSignedByte();
		}
		// Both counts are 4-byte values; a negative result would break array sizes in
		// ProcessSamples, so it is rejected.
		short[] exportedBytes = new short[4];
		source.ReadShorts(exportedBytes);
		int exported = IndexMath.ReadInt32(exportedBytes);
		if (exported < 0)
		{
			throw new InvalidDataException();
		}
		groupCount = exported;
		if (Jbig2SegmentReader.DebugEnabled)
		{
			Console.WriteLine(ResourceStrings.ResolveString(1898387156) + exported.ToString());
		}
		short[] newBytes = new short[4];
		source.ReadShorts(newBytes);
		int newSymbols = IndexMath.ReadInt32(newBytes);
		if (newSymbols < 0)
		{
			throw new InvalidDataException();
		}
		symbolCount = newSymbols;
		if (Jbig2SegmentReader.DebugEnabled)
		{
			Console.WriteLine(ResourceStrings.ResolveString(1898387193) + newSymbols.ToString());
		}
	}

	public int GetGroupCount()
	{
		return groupCount;
	}

	public void SetGroupCount(int value)
	{
		groupCount = value;
	}

	public int GetSymbolCount()
	{
		return symbolCount;
	}

	public void SetSymbolCount(int value)
	{
		symbolCount = value;
	}

	public BlockDecoder[] GetGroups()
	{
		return groups;
	}

	public FlagsWriter GetRangeCoder()
	{
		return flags;
	}

	public void SetRangeCoder(FlagsWriter value)
	{
		flags = value;
	}
}

/// <summary>
/// Sets the background mix mode of the device context.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_SETBKMODE, Size = 4u)]
internal sealed class SetBkModeRecord : WmfRecord2
{
	/// <summary>
	/// Mode value exactly as read from or written to the record, kept as a 16-bit number in the
	/// stream.
	/// </summary>
	private BackgroundMode2 backgroundMode;

	public BackgroundMode2 GetBackgroundMode()
	{
		return backgroundMode;
	}

	public void SetBackgroundMode(BackgroundMode2 value)
	{
		backgroundMode = value;
	}

	/// <summary>
	/// The record's content is one 16-bit mode value; the record header is handled outside this
	/// method.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		SetBackgroundMode((BackgroundMode2)reader.ReadUInt16());
	}

	/// <summary>
	/// The base writes the record header first, then the mode as an unsigned 16-bit value, matching
	/// Read.
	/// </summary>
	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		writer.Write((ushort)(int)GetBackgroundMode());
	}

	protected override void AppendDescription(StringBuilder sb)
	{
		base.AppendDescription(sb);
		// Shows the mode both as its number and by enum name, so values without a name can still
		// be seen.
		sb.AppendFormat(ResourceStrings.ResolveString(1898316975), (ushort)(int)GetBackgroundMode(), GetBackgroundMode().ToString())
			.AppendLine();
	}

	public override void __nea8dcac322bcebc51ac1b747(DrawingContext2 dc)
	{
	}
}

internal sealed class PaletteInterpolator : ByteBufferEntry
{
	/// <summary>
	/// Resamples table to count bytes by linear interpolation. The first and last outputs match the
	/// table's ends, and each value is scaled to 0..maxValue.
	/// </summary>
	public PaletteInterpolator(GlyphIndexTable table, int count, byte maxValue)
		: base(table, count, maxValue)
	{
		// Spacing in table positions between outputs. For size 3 and count 5, step is 0.5, so
		// outputs fall on 0, 0.5, 1, 1.5, 2.
		double step = (double)(table.size - 1) / (double)(count - 1);
		for (int i = 0; i < count; i++)
		{
			double position = i * step;
			double floor = Math.Floor(position);
			int lower = (int)floor;
			int upper = (int)Math.Ceiling(position);
			double value;
			// A whole-number position reads the entry directly; otherwise it blends the two
			// neighbours by the fractional part, so position 0.5 is their average.
			if (lower == upper)
			{
				value = GlyphIndexTable.ToUnitFraction(table.GetEntry(lower));
			}
			else
			{
				double lowerValue = GlyphIndexTable.ToUnitFraction(table.GetEntry(lower));
				double upperValue = GlyphIndexTable.ToUnitFraction(table.GetEntry(upper));
				value = lowerValue + (upperValue - lowerValue) * (position - floor);
			}
			// Adding 0.5 before flooring rounds halves up: 0.5 with maxValue 255 gives
			// floor(128.0) = 128.
			data[i] = (byte)Math.Floor(value * maxValue + 0.5);
		}
	}
}

internal sealed class NamedRecord : TaggedRecord
{
	public int major;

	public int minor;

	public byte[] text;

	/// <summary>
	/// Parses two 4-byte fields, then a byte string ending at the first zero, starting right after
	/// them.
	/// </summary>
	protected internal NamedRecord(int size, byte[] buffer, int offset, int length)
		: base(size, buffer, offset, length)
	{
		// Each field takes 4 bytes, so the offset moves forward by 4 after each read.
		major = BinaryRecordBase.alaa(buffer, offset);
		offset += 4;
		minor = BinaryRecordBase.alaa(buffer, offset);
		offset += 4;
		int num = 0;
		// Counts bytes up to the zero terminator; the terminator is not copied into text.
		while (buffer[offset + num] != 0)
		{
			num++;
		}
		text = new byte[num];
		Array.Copy(buffer, offset, text, 0, num);
	}

	public override string ToString()
	{
		return ResourceStrings.ResolveString(1898434001) + base.ToString() + ResourceStrings.ResolveString(1898397023) + Encoding.UTF8.GetString(text, 0, text.Length) + ResourceStrings.ResolveString(1898397008);
	}
}

internal struct DeferredTransform : BoundsProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GlyphRun4 glyphRun;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly System.Numerics.Vector2 position;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ITextMeasurer measurer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PreciseRect bounds;

	/// <summary>
	/// Bounds start as PreciseRect.bgot and are measured only when first requested.
	/// </summary>
	public DeferredTransform(in GlyphRun4 glyphRun, System.Numerics.Vector2 position, ITextMeasurer measurer)
	{
		this.glyphRun = glyphRun;
		this.position = position;
		this.measurer = measurer;
		bounds = PreciseRect.bgot;
	}

	public void SetVisible(bool visible)
	{
	}

	/// <summary>
	/// Measures the glyph run at position and caches the result; a null measurer falls back to
	/// DefaultRenderContext.aofm. Because this is a struct, the cache lives only in the copy that
	/// made the call.
	/// </summary>
	public PreciseRect GetBounds()
	{
		if (bounds.IsNegative())
		{
			bounds = glyphRun.GetLayoutBounds(position, measurer ?? DefaultRenderContext.aofm);
		}
		return bounds;
	}

	public System.Numerics.Matrix3x2 __n7afbece169e7a21a5eacb298()
	{
		return System.Numerics.Matrix3x2.Identity;
	}
}

/// <summary>
/// Represents a path geometry composed of cubic Bézier curves.
/// </summary>
internal sealed class CubicPathGeometry : PathGeometry2
{
	/// <summary>
	/// Two layouts: with isPointArray, points holds start plus three points per curve; otherwise
	/// one curve is held in start, control1, control2 and segmentEnd, and points may add more
	/// triples after it.
	/// </summary>
	private readonly bool isPointArray;
	private readonly FloatPoint2 control1;
	private readonly FloatPoint2 control2;
	private readonly FloatPoint2 segmentEnd;
	private readonly FloatPoint2[] points;
	private readonly FloatPoint2 start;
	private readonly FloatPoint2 destination;

	/// <summary>
	/// Initializes a new instance from an array of cubic Bézier control points:
	/// three points per curve plus the start point.
	/// </summary>
	public CubicPathGeometry(FloatPoint2[] controlPoints)
	{
		// Length must be 3k + 1, the shared start plus three points per curve. For 7 points there
		// are two curves, and destination is the seventh point.
		isPointArray = true;
		points = controlPoints ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898439410));
		Guard2.RequireLessThan(controlPoints.Length, 4, ResourceStrings.ResolveString(1898439397));
		if ((controlPoints.Length - 1) % 3 != 0)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898439450), ResourceStrings.ResolveString(1898439437));
		}
		start = controlPoints[0];
		destination = controlPoints[controlPoints.Length - 1];
	}

	public CubicPathGeometry(FloatPoint2 from, FloatPoint2 controlPoint1, FloatPoint2 controlPoint2, FloatPoint2 to)
		: this(from, controlPoint1, controlPoint2, to, (FloatPoint2[])null)
	{
	}

	/// <summary>
	/// Extra points continue from segmentEnd, and destination becomes their last point when any are
	/// given.
	/// </summary>
	public CubicPathGeometry(FloatPoint2 from, FloatPoint2 controlPoint1, FloatPoint2 controlPoint2, FloatPoint2 to, params FloatPoint2[] controlPoints)
	{
		start = from;
		control1 = controlPoint1;
		control2 = controlPoint2;
		segmentEnd = to;
		points = controlPoints;
		destination = ((controlPoints == null) ? to : controlPoints[controlPoints.Length - 1]);
	}

	public FloatPoint2 GetForeground()
	{
		return start;
	}

	public FloatPoint2 __n764cfc9eafd63e30e8140110()
	{
		return destination;
	}

	/// <summary>
	/// Copies the flattened points into an array so the pooled list can be released before
	/// returning.
	/// </summary>
	public IEnumerable<FloatPoint2> GetStops(float precision)
	{
		PooledList2<FloatPoint2> stops = default(PooledList2<FloatPoint2>);
		FillStops(ref stops, precision);
		FloatPoint2[] array = new FloatPoint2[stops.Count()];
		stops.CopyTo2(array);
		stops.Release();
		return array;
	}

	public void FillStops(ref PooledList2<FloatPoint2> stops, float precision)
	{
		// The single-curve case flattens directly without building a combined list.
		if (!isPointArray && points == null)
		{
			FlattenSegment(GetForeground(), control1, control2, segmentEnd, precision, ref stops);
			return;
		}
		// Otherwise a combined control list is built in the same 3k + 1 layout the array
		// constructor takes, then each curve is flattened in turn.
		PooledList2<FloatPoint2> controlPoints = default(PooledList2<FloatPoint2>);
		if (!isPointArray)
		{
			controlPoints.Add(GetForeground());
			controlPoints.Add(control1);
			controlPoints.Add(control2);
			controlPoints.Add(segmentEnd);
		}
		if (points != null)
		{
			controlPoints.AddRange(points);
		}
		FlattenAll(ref controlPoints, ref stops, precision);
		controlPoints.Release();
	}

	/// <summary>
	/// Adds from itself, then flattens one curve, which adds the curve's start point as well.
	/// </summary>
	internal static void FlattenSegment(FloatPoint2 from, FloatPoint2 controlPoint1, FloatPoint2 controlPoint2, FloatPoint2 to, float precision, ref PooledList2<FloatPoint2> stops)
	{
		stops.Add(from);
		PooledList2<FloatPoint2> array = default(PooledList2<FloatPoint2>);
		array.Add(from);
		array.Add(controlPoint1);
		array.Add(controlPoint2);
		array.Add(to);
		int emitted = 0;
		FlattenCurve(0, ref array, ref stops, ref emitted, precision);
		array.Release();
	}

	/// <summary>
	/// Creates a transformed copy of this geometry.
	/// </summary>
	/// <param name="matrix">The matrix by which to transform the copy.</param>
	public CubicPathGeometry WithTransform2(System.Numerics.Matrix3x2 matrix)
	{
		// The identity matrix returns this same instance; otherwise every point, held or extra, is
		// transformed into a new geometry of the same layout.
		if (matrix.IsIdentity)
		{
			return this;
		}
		FloatPoint2[] array = null;
		if (points != null)
		{
			array = new FloatPoint2[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				array[i] = FloatPoint2.aqun(points[i], matrix);
			}
		}
		if (isPointArray)
		{
			return new CubicPathGeometry(array);
		}
		FloatPoint2 from = FloatPoint2.aqun(GetForeground(), matrix);
		FloatPoint2 first = FloatPoint2.aqun(control1, matrix);
		FloatPoint2 second = FloatPoint2.aqun(control2, matrix);
		FloatPoint2 to = FloatPoint2.aqun(segmentEnd, matrix);
		return new CubicPathGeometry(from, first, second, to, array);
	}

	/// <summary>
	/// Feeds each curve to the builder as control1, control2 and end, so the builder must already
	/// be at the curve's start point.
	/// </summary>
	public void __nea8dcac322bcebc51ac1b747(PathGeometry4.PathBuilder2 builder)
	{
		if (!isPointArray)
		{
			builder.__n030b24ccc171a68ad6a6c9e0((System.Numerics.Vector2)control1, (System.Numerics.Vector2)control2, (System.Numerics.Vector2)segmentEnd, true, false);
		}
		if (points != null)
		{
			// In array mode index 0 is the shared start, so triples begin at index 1; in the other
			// layout extra triples begin at 0.
			for (int i = isPointArray ? 1 : 0; i < points.Length; i += 3)
			{
				builder.__n030b24ccc171a68ad6a6c9e0((System.Numerics.Vector2)points[i], (System.Numerics.Vector2)points[i + 1], (System.Numerics.Vector2)points[i + 2], true, false);
			}
		}
	}

	PathGeometry2 PathGeometry2.WithTransform(System.Numerics.Matrix3x2 matrix)
	{
		return WithTransform2(matrix);
	}

	private static void FlattenAll(ref PooledList2<FloatPoint2> controlPoints, ref PooledList2<FloatPoint2> output, float precision)
	{
		// A list of 3k + 1 points has k curves; curve j starts at j * 3, so neighbouring curves
		// share a point.
		for (int i = (controlPoints.Count() - 1) / 3, j = 0; j < i; j++)
		{
			int emitted = 0;
			FlattenCurve(j, ref controlPoints, ref output, ref emitted, precision);
		}
	}

	/// <summary>
	/// Adds the curve's start point, then the subdivision points in parameter order, then its end
	/// point.
	/// </summary>
	private static void FlattenCurve(int index, ref PooledList2<FloatPoint2> controlPoints, ref PooledList2<FloatPoint2> output, ref int emitted, float precision)
	{
		// Clamping keeps the threshold above zero and keeps the logarithm below finite.
		if (precision < 1E-06f)
		{
			precision = 1E-06f;
		}
		float threshold = 1.75f * precision;
		// A cosine near -1 means the two chords from the midpoint are nearly opposite, so the
		// curve is almost straight there; the limit never rises above about -0.9995.
		double cosLimit = Math.Min(-0.9994999766349792, 5.0 * Math.Pow(10.0, Math.Log(precision) - 4.0) - 1.0);
		int offset = index * 3;
		System.Numerics.Vector2 vector = (System.Numerics.Vector2)controlPoints[offset];
		System.Numerics.Vector2 vector2 = (System.Numerics.Vector2)controlPoints[offset + 1];
		System.Numerics.Vector2 vector3 = (System.Numerics.Vector2)controlPoints[offset + 2];
		System.Numerics.Vector2 vector4 = (System.Numerics.Vector2)controlPoints[offset + 3];
		System.Numerics.Vector2 first = Evaluate(0f, vector, vector2, vector3, vector4);
		bool skipFirst = false;
		// emitted starts at 0 on each call, so every curve after the first skips its start, which
		// is the end point the previous curve already added.
		if (index != 0)
		{
			skipFirst = emitted++ == 0;
		}
		if (!skipFirst)
		{
			output.Add((FloatPoint2)first);
		}
		Subdivide(0f, 1f, vector, vector2, vector3, vector4, 0, ref output, threshold, cosLimit);
		output.Add((FloatPoint2)Evaluate(1f, vector, vector2, vector3, vector4));
	}

	private static void Subdivide(float a, float b, System.Numerics.Vector2 point0, System.Numerics.Vector2 point1, System.Numerics.Vector2 point2, System.Numerics.Vector2 point3, int depth, ref PooledList2<FloatPoint2> output, float threshold, double cosLimit)
	{
		// A depth cap stops runaway recursion when points stay apart but the parameter range can
		// no longer shrink.
		if (depth > 999)
		{
			return;
		}
		System.Numerics.Vector2 vector = Evaluate(a, point0, point1, point2, point3);
		System.Numerics.Vector2 vector2 = Evaluate(b, point0, point1, point2, point3);
		// Squared distance is compared to 1.75 * precision, so spans whose ends are this close are
		// not split further.
		if ((vector - vector2).LengthSquared() >= threshold)
		{
			float num = (a + b) / 2f;
			System.Numerics.Vector2 vector3 = Evaluate(num, point0, point1, point2, point3);
			System.Numerics.Vector2 vector4 = System.Numerics.Vector2.Normalize(vector - vector3);
			System.Numerics.Vector2 vector5 = System.Numerics.Vector2.Normalize(vector2 - vector3);
			// Splits when the bend is sharper than cosLimit; the first split at t = 0.5 always
			// happens, so a curve whose ends coincide is still sampled.
			if (System.Numerics.Vector2.Dot(vector4, vector5) > cosLimit || Math.Abs(num - 0.5f) < 0.0001f)
			{
				Subdivide(a, num, point0, point1, point2, point3, depth + 1, ref output, threshold, cosLimit);
				output.Add((FloatPoint2)vector3);
				Subdivide(num, b, point0, point1, point2, point3, depth + 1, ref output, threshold, cosLimit);
			}
		}
	}

	/// <summary>
	/// Bernstein form of a cubic Bézier. At t = 0.5 the weights are 1/8, 3/8, 3/8 and 1/8.
	/// </summary>
	private static System.Numerics.Vector2 Evaluate(float weight, System.Numerics.Vector2 point0, System.Numerics.Vector2 point1, System.Numerics.Vector2 point2, System.Numerics.Vector2 point3)
	{
		float num = 1f - weight;
		float num2 = weight * weight;
		float num3 = num * num;
		float num4 = num3 * num;
		float num5 = num2 * weight;
		return num4 * point0 + 3f * num3 * weight * point1 + 3f * num * num2 * point2 + num5 * point3;
	}
}

internal static class TableLoader2
{
	/// <summary>
	/// Seeks to the subtable, then reads one 16-bit value; only 1 gives a parsed TableReader,
	/// anything else an EmptySubtable.
	/// </summary>
	public static LookupSubtable LoadTable(ByteReader reader, long offset, ParseContext2 context)
	{
		reader.lag(offset, SeekOrigin.Begin);
		return (reader.lar() != 1) ? new EmptySubtable() : TableReader.Read(reader, offset, context);
	}

	internal sealed class TableReader : LookupSubtable
	{
		private readonly CharacterMapBase coverage;

		private readonly frv[] records;

		public TableReader(CharacterMapBase coverage, frv[] records, ParseContext2 context)
			: base(context)
		{
			this.coverage = coverage;
			this.records = records;
		}

		/// <summary>
		/// The count of records follows the coverage offset; each record is read relative to the
		/// subtable offset, and coverage is read last at offset + coverageOffset.
		/// </summary>
		public static TableReader Read(ByteReader reader, long offset, ParseContext2 context)
		{
			ushort coverageOffset = reader.las();
			ushort count = reader.lar();
			GlyphSizePair[] array = new GlyphSizePair[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = new GlyphSizePair(reader, offset);
			}
			frv[] array2 = new frv[count];
			for (int j = 0; j < count; j++)
			{
				array2[j] = new frv(reader, offset, array[j]);
			}
			return new TableReader(CharacterMapBase.ReadAt(reader, offset + coverageOffset), array2, context);
		}

		/// <summary>
		/// Joins glyph index to index + 1 by moving the first glyph's exit point onto the second
		/// glyph's entry point; it returns false, changing nothing, when either glyph is missing, 0
		/// or has no needed point.
		/// </summary>
		public override bool TryApply(ShapingContext context, GlyphLayout layout, AnnotationCollection glyphs, FourCharCode feature, int index, int count)
		{
			if (count <= 1)
			{
				return false;
			}
			ushort firstGlyph = glyphs[index].acyg();
			if (firstGlyph == 0)
			{
				return false;
			}
			int next = index + 1;
			ushort secondGlyph = glyphs[next].acyg();
			if (secondGlyph == 0)
			{
				return false;
			}
			// The second glyph's coverage index chooses the record that supplies its entry point,
			// and the first glyph's index chooses its exit point.
			int secondCoverage = coverage.ReadRecord(secondGlyph);
			if (secondCoverage < 0)
			{
				return false;
			}
			Glyph entry = records[secondCoverage].azqe();
			if (entry == null)
			{
				return false;
			}
			int firstCoverage = coverage.ReadRecord(firstGlyph);
			if (firstCoverage < 0)
			{
				return false;
			}
			Glyph exit = records[firstCoverage].azqf();
			if (exit == null)
			{
				return false;
			}
			GlyphInfo2 first = glyphs[index];
			GlyphInfo2 second = glyphs[next];
			ShortPair2 exitPoint = exit.__n8d81d70ab285b9ae8a82feb5(context, first, glyphs);
			ShortPair2 entryPoint = entry.__n8d81d70ab285b9ae8a82feb5(context, second, glyphs);
			bool vertical = GlyphHelpers.CanUseUprightGlyph(first.acyi(), glyphs.__n947ed7cffe21715e5a75d45c().kav());
			// In horizontal layout the right and left edges change and x coordinates are used; the
			// vertical branch does the same with top, bottom and y.
			if (!vertical)
			{
				// For a zero acyu, the first glyph's right edge ends at its exit point and the
				// second glyph shifts back by its entry position; otherwise the two roles swap.
				if ((int)first.acyu() == 0)
				{
					first.aczk().SetRight(exitPoint.GetFirst() + first.aczk().GetLeft());
					int shift = entryPoint.GetFirst() + second.aczk().GetLeft();
					RectangleState rect = second.aczk();
					rect.SetRight(rect.GetRight() - shift);
					RectangleState rect2 = second.aczk();
					rect2.SetLeft(rect2.GetLeft() - shift);
				}
				else
				{
					int shift = exitPoint.GetFirst() + first.aczk().GetLeft();
					RectangleState rect = first.aczk();
					rect.SetRight(rect.GetRight() - shift);
					RectangleState rect2 = first.aczk();
					rect2.SetLeft(rect2.GetLeft() - shift);
					second.aczk().SetRight(entryPoint.GetFirst() + second.aczk().GetLeft());
				}
			}
			else if ((int)first.acyu() == 0)
			{
				first.aczk().SetBottom(exitPoint.GetSecond() + first.aczk().GetTop());
				int shift = entryPoint.GetSecond() + second.aczk().GetTop();
				RectangleState rect = second.aczk();
				rect.SetBottom(rect.GetBottom() - shift);
				RectangleState rect2 = second.aczk();
				rect2.SetTop(rect2.GetTop() - shift);
			}
			else
			{
				int shift = exitPoint.GetSecond() + first.aczk().GetTop();
				RectangleState rect = first.aczk();
				rect.SetBottom(rect.GetBottom() - shift);
				RectangleState rect2 = first.aczk();
				rect2.SetTop(rect2.GetTop() - shift);
				second.aczk().SetBottom(entryPoint.GetSecond() + second.aczk().GetTop());
			}
			// By default the first glyph is the child tied to the second; without the RightToLeft
			// flag they swap and the offsets change sign.
			int childIndex = index;
			int parentIndex = next;
			int offsetX = entryPoint.GetFirst() - exitPoint.GetFirst();
			int offsetY = entryPoint.GetSecond() - exitPoint.GetSecond();
			if ((GetContext() & ParseContext2.RightToLeft) != ParseContext2.RightToLeft)
			{
				int swap = childIndex;
				childIndex = parentIndex;
				parentIndex = swap;
				offsetX = -offsetX;
				offsetY = -offsetY;
			}
			bool horizontal = !vertical;
			// Clears any chain already leaving the child before it gets its new link, so each
			// glyph points to at most one parent.
			ResetChain(glyphs, index, childIndex, horizontal, parentIndex);
			GlyphInfo2 child = glyphs[childIndex];
			// Links are stored as relative distances. For index 4 without RightToLeft, child is 5
			// and parent 4, so the link is -1.
			child.aczh(parentIndex - childIndex);
			// Only the cross-axis offset is stored on the child: y for horizontal layout, x for
			// vertical.
			if (horizontal)
			{
				child.aczk().SetTop(offsetY);
			}
			else
			{
				child.aczk().SetLeft(offsetX);
			}
			GlyphInfo2 parent = glyphs[parentIndex];
			// If the parent already points back to the child by the opposite distance, the
			// parent's link is cleared so the two do not point at each other.
			if (parent.aczg() == -child.aczg())
			{
				parent.aczh(0);
			}
			return true;
		}

		/// <summary>
		/// Walks forward along positive links from index, clearing each one, and reverses the chain
		/// so each target points back with -link and a negated offset.
		/// </summary>
		private static void ResetChain(AnnotationCollection glyphs, int startIndex, int index, bool horizontal, int stopIndex)
		{
			GlyphInfo2 current = glyphs[index];
			int link = current.aczg();
			// Only positive links are followed, so an unlinked glyph or one already pointing
			// backward ends the walk.
			if (link <= 0)
			{
				return;
			}
			current.aczh(0);
			int linked = index + link;
			// Stops at stopIndex, the new parent, so the link being created is left in place.
			if (linked == stopIndex)
			{
				return;
			}
			// Recursing first reverses the far end of the chain before this target is given its
			// backward link.
			ResetChain(glyphs, startIndex, linked, horizontal, stopIndex);
			GlyphInfo2 target = glyphs[linked];
			if (horizontal)
			{
				target.aczk().SetTop(-current.aczk().GetTop());
			}
			else
			{
				target.aczk().SetLeft(-current.aczk().GetLeft());
			}
			target.aczh(-link);
		}
	}
}
