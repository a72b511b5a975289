/*
 * Decodes a JBIG2 text region segment. ReadSegment first reads the segment header through the base
 * class, then calls ReadFlags, which fills the flag decoders and adaptive template offsets that
 * the rest of ReadSegment queries; that order is required. It then gathers the exported symbols of
 * every referred symbol dictionary. Next it either picks Huffman tables and reads the symbol code
 * lengths, or primes the arithmetic decoder, and decodes the region into a bitmap. The bitmap is
 * either combined into the page bitmap or numbered and registered for later segments.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class StreamProcessor : DecoderBase
{
	private bool inlineImage;

	private FlagsDecoder flags = new FlagsDecoder();

	private HuffmanFlagsDecoder huffmanFlags = new HuffmanFlagsDecoder();

	private short[] adaptiveTemplateX = new short[2];

	private short[] adaptiveTemplateY = new short[2];

	public StreamProcessor(Jbig2SegmentReader segmentReader, bool inlineImage)
		: base(segmentReader)
	{
		this.inlineImage = inlineImage;
	}

	public override void ReadSegment()
	{
		if (Jbig2SegmentReader.DebugEnabled)
		{
			Console.WriteLine(ResourceStrings.ResolveString(1898386480));
		}
		base.ReadSegment();
		ReadFlags();
		short[] instanceCountBytes = new short[4];
		reader.ReadShorts(instanceCountBytes);
		long instanceCount = IndexMath.GetInt32(instanceCountBytes);
		if (Jbig2SegmentReader.DebugEnabled)
		{
			Console.WriteLine(ResourceStrings.ResolveString(1898386508) + instanceCount);
		}
		int referredCount = header.GetReferredToSegmentCount();
		int[] referredSegments = header.GetReferredToSegments();
		List<GeneratorBase> dictionaries = new List<GeneratorBase>();
		long symbolCount = 0L;
		if (Jbig2SegmentReader.DebugEnabled)
		{
			Console.WriteLine(ResourceStrings.ResolveString(1898386545) + referredCount);
		}
		// Only referred segments of type 0 count as symbol dictionaries; symbolCount sums their
		// exported counts and sizes the symbol array.
		for (int i = 0; i < referredCount; i++)
		{
			GeneratorBase segment = reader.FindSegmentByNumber(referredSegments[i]);
			int segmentType = segment.GetHeader().GetSegmentType();
			if (segmentType == 0)
			{
				dictionaries.Add(segment);
				symbolCount += ((SymbolDictionary)segment).GetExportedSymbolCount();
			}
		}
		long symbolCodeLength = 0L;
		// symbolCodeLength is the number of bits needed to tell symbolCount symbols apart: j
		// doubles while it is below the count. So 5 symbols give j = 1, 2, 4 and a length of 3,
		// while 0 or 1 symbols give 0.
		for (int j = 1; j < symbolCount; j <<= 1)
		{
			symbolCodeLength++;
		}
		int symbolIndex = 0;
		BlockDecoder[] symbols = new BlockDecoder[symbolCount];
		foreach (GeneratorBase item in dictionaries)
		{
			if (item.GetHeader().GetSegmentType() == 0)
			{
				BlockDecoder[] exported = ((SymbolDictionary)item).GetExportedSymbols();
				for (int k = 0; k < exported.Length; k++)
				{
					// Rejects dictionaries that export more symbols than their reported counts,
					// which would overrun the array sized from those counts.
					if (symbolIndex >= symbols.Length)
					{
						throw new InvalidDataException();
					}
					symbols[symbolIndex] = exported[k];
					symbolIndex++;
				}
			}
		}
		long[,] firstSymbolTable = null;
		long[,] deltaSTable = null;
		long[,] deltaTTable = null;
		long[,] refinementWidthTable = null;
		long[,] refinementHeightTable = null;
		long[,] refinementXTable = null;
		long[,] refinementYTable = null;
		long[,] refinementSizeTable = null;
		bool huffman = flags.IndexOf(ResourceStrings.ResolveString(1898387169)) != 0;
		// Each selector picks one fixed standard table; a selector value with no matching case
		// leaves that table null.
		if (huffman)
		{
			switch (huffmanFlags.IndexOf(ResourceStrings.ResolveString(1898387329)))
			{
			case 0:
				firstSymbolTable = HuffmanTables.TableB6;
				break;
			case 1:
				firstSymbolTable = HuffmanTables.TableB7;
				break;
			}
			switch (huffmanFlags.IndexOf(ResourceStrings.ResolveString(1898387378)))
			{
			case 0:
				deltaSTable = HuffmanTables.TableB8;
				break;
			case 1:
				deltaSTable = HuffmanTables.TableB9;
				break;
			case 2:
				deltaSTable = HuffmanTables.TableB10;
				break;
			}
			switch (huffmanFlags.IndexOf(ResourceStrings.ResolveString(1898387363)))
			{
			case 0:
				deltaTTable = HuffmanTables.TableB11;
				break;
			case 1:
				deltaTTable = HuffmanTables.TableB12;
				break;
			case 2:
				deltaTTable = HuffmanTables.TableB13;
				break;
			}
			switch (huffmanFlags.IndexOf(ResourceStrings.ResolveString(1898387404)))
			{
			case 0:
				refinementWidthTable = HuffmanTables.TableB14;
				break;
			case 1:
				refinementWidthTable = HuffmanTables.TableB15;
				break;
			}
			switch (huffmanFlags.IndexOf(ResourceStrings.ResolveString(1898387454)))
			{
			case 0:
				refinementHeightTable = HuffmanTables.TableB14;
				break;
			case 1:
				refinementHeightTable = HuffmanTables.TableB15;
				break;
			}
			switch (huffmanFlags.IndexOf(ResourceStrings.ResolveString(1898387432)))
			{
			case 0:
				refinementXTable = HuffmanTables.TableB14;
				break;
			case 1:
				refinementXTable = HuffmanTables.TableB15;
				break;
			}
			switch (huffmanFlags.IndexOf(ResourceStrings.ResolveString(1898386458)))
			{
			case 0:
				refinementYTable = HuffmanTables.TableB14;
				break;
			case 1:
				refinementYTable = HuffmanTables.TableB15;
				break;
			}
			if (huffmanFlags.IndexOf(ResourceStrings.ResolveString(1898386436)) == 0)
			{
				refinementSizeTable = HuffmanTables.TableB1;
			}
		}
		long[][] runCodeTable = new long[36][];
		long[][] symbolCodeTable = new long[symbolCount + 1L][];
		if (huffman)
		{
			reader.AlignReader();
			// Builds the run-code table: entries 0 to 31 are the literal lengths, 32 to 34 are the
			// three run entries, and 35 is the out-of-band terminator. Each of the first 35
			// entries takes the value of reader.ReadAt(4L) as its second slot, read in entry
			// order.
			for (int index = 0; index < 32; index++)
			{
				runCodeTable[index] = new long[4] { index, reader.ReadAt(4L), 0L, 0L };
			}
			runCodeTable[32] = new long[4] { 259L, reader.ReadAt(4L), 2L, 0L };
			runCodeTable[33] = new long[4] { 515L, reader.ReadAt(4L), 3L, 0L };
			runCodeTable[34] = new long[4] { 523L, reader.ReadAt(4L), 7L, 0L };
			runCodeTable[35] = new long[3] { 0L, 0L, HuffmanTables.OutOfBand };
			runCodeTable = HuffmanTables.BuildTable(runCodeTable, 35);
			for (int index = 0; index < symbolCount; index++)
			{
				symbolCodeTable[index] = new long[4] { index, 0L, 0L, 0L };
			}
			int position = 0;
			// Decoded values drive the symbol code lengths. A value above 512 writes that value
			// minus 512 zero lengths, a value above 256 repeats the previous length that value
			// minus 256 times, and anything else is a literal length. Example: 515 then 260 from
			// position 0 gives three zeros, then four more copies of zero. Every run stops at
			// symbolCount, so a run past the end is clipped.
			while (position < symbolCount)
			{
				long code = huffmanDecoder.DecodeInt(runCodeTable).GetValue();
				if (code > 512)
				{
					code -= 512;
					for (; code != 0 && position < symbolCount; code--)
					{
						symbolCodeTable[position++][1] = 0L;
					}
				}
				else if (code > 256)
				{
					// A repeat run needs an earlier length to copy, so one at position 0 is
					// rejected with InvalidDataException.
					if (position == 0)
					{
						throw new InvalidDataException();
					}
					code -= 256;
					for (; code != 0 && position < symbolCount; position++, code--)
					{
						symbolCodeTable[position][1] = symbolCodeTable[position - 1][1];
					}
				}
				else
				{
					symbolCodeTable[position++][1] = code;
				}
			}
			// An out-of-band entry is appended after the symbols before the table is built, and
			// the reader is realigned before the region data.
			symbolCodeTable[symbolCount] = new long[4];
			symbolCodeTable[symbolCount][1] = 0L;
			symbolCodeTable[symbolCount][2] = HuffmanTables.OutOfBand;
			symbolCodeTable = HuffmanTables.BuildTable(symbolCodeTable, (int)symbolCount);
			reader.AlignReader();
		}
		else
		{
			// Without Huffman coding no code table is used; the integer statistics are reset for
			// symbolCodeLength-bit symbol IDs and the arithmetic decoder is started before the
			// region data.
			symbolCodeTable = null;
			arithmeticDecoder.ResetIntStats((int)symbolCodeLength);
			arithmeticDecoder.Start();
		}
		bool refine = flags.IndexOf(ResourceStrings.ResolveString(1898387223)) != 0;
		long stripSize = flags.IndexOf(ResourceStrings.ResolveString(1898387207));
		int defaultPixel = flags.IndexOf(ResourceStrings.ResolveString(1898387327));
		int combinationOperator = flags.IndexOf(ResourceStrings.ResolveString(1898387278));
		bool transposed = flags.IndexOf(ResourceStrings.ResolveString(1898387293)) != 0;
		int referenceCorner = flags.IndexOf(ResourceStrings.ResolveString(1898387244));
		int dsOffset = flags.IndexOf(ResourceStrings.ResolveString(1898387306));
		int refinementTemplate = flags.IndexOf(ResourceStrings.ResolveString(1898387349));
		// Refinement statistics are reset only when refinement is on, for the template chosen in
		// the flags.
		if (refine)
		{
			arithmeticDecoder.ResetRefinementStats(refinementTemplate, null);
		}
		BlockDecoder bitmap = new BlockDecoder(regionWidth, regionHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
		bitmap.ReadTextRegion(huffman, refine, instanceCount, stripSize, symbolCount, symbolCodeTable, symbolCodeLength, symbols, defaultPixel, combinationOperator, transposed, referenceCorner, dsOffset, firstSymbolTable, deltaSTable, deltaTTable, refinementWidthTable, refinementHeightTable, refinementXTable, refinementYTable, refinementSizeTable, refinementTemplate, adaptiveTemplateX, adaptiveTemplateY, reader);
		// An inline region goes straight onto its page's bitmap at regionX and regionY, using the
		// combination operator from the region flags. Otherwise the bitmap takes this segment's
		// number so later segments can find it.
		if (inlineImage)
		{
			BlockDecoder pageBitmap = reader.GetPageSegment(header.GetPageAssociation()).GetPageBitmap();
			if (Jbig2SegmentReader.DebugEnabled)
			{
				Console.WriteLine(pageBitmap?.ToString() + ResourceStrings.ResolveString(1898437289) + bitmap);
			}
			int pageCombinationOperator = regionFlags.IndexOf(ImageTags.CombinationOperator);
			pageBitmap.Combine(bitmap, regionX, regionY, pageCombinationOperator);
		}
		else
		{
			bitmap.SetBitmapNumber(GetHeader().GetSegmentNumber());
			reader.RegisterDecodedSegment(bitmap);
		}
		reader.AlignReader();
	}

	/// <summary>
	/// Reads the 16-bit flag word, then a second 16-bit table selector word only when the Huffman
	/// flag is set. Adaptive template offsets are read only for refinement with template 0, in the
	/// order X0, Y0, X1, Y1; otherwise the arrays keep their earlier contents.
	/// </summary>
	private void ReadFlags()
	{
		short[] flagBytes = new short[2];
		reader.ReadShorts(flagBytes);
		int value = IndexMath.GetInt16(flagBytes);
		flags.SetPosition(value);
		if (Jbig2SegmentReader.DebugEnabled)
		{
			Console.WriteLine(ResourceStrings.ResolveString(1898386577) + value);
		}
		if (flags.IndexOf(ResourceStrings.ResolveString(1898387169)) != 0)
		{
			short[] huffmanFlagBytes = new short[2];
			reader.ReadShorts(huffmanFlagBytes);
			value = IndexMath.GetInt16(huffmanFlagBytes);
			huffmanFlags.SetPosition(value);
			if (Jbig2SegmentReader.DebugEnabled)
			{
				Console.WriteLine(ResourceStrings.ResolveString(1898386604) + value);
			}
		}
		bool refine = flags.IndexOf(ResourceStrings.ResolveString(1898387223)) != 0;
		int refinementTemplate = flags.IndexOf(ResourceStrings.ResolveString(1898387349));
		if (refine && refinementTemplate == 0)
		{
			adaptiveTemplateX[0] = ReadAdaptiveTemplateValue();
			adaptiveTemplateY[0] = ReadAdaptiveTemplateValue();
			adaptiveTemplateX[1] = ReadAdaptiveTemplateValue();
			adaptiveTemplateY[1] = ReadAdaptiveTemplateValue();
		}
	}

	/// <summary>
	/// Returns the live decoders, which reflect a segment only after ReadSegment has run ReadFlags.
	/// </summary>
	public FlagsDecoder GetPrimaryTable()
	{
		return flags;
	}

	public HuffmanFlagsDecoder GetSecondaryTable()
	{
		return huffmanFlags;
	}
}
