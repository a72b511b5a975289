/*
 * Decodes a region segment of placed symbols. After base processing it reads flag words, an
 * instance count and the glyphs exported by referred dictionary segments. It then either builds
 * Huffman code tables from the stream or prepares secondaryTable with the symbol code length, and
 * passes every setting to a new Formula2 region. The region is combined into its page record or
 * added to the source as a segment. ReadFlags must run before the instance count is read, because
 * it consumes the flag words and optional refinement bytes that come first.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads a coded glyph region segment and places it on its page or in the segment list.
/// </summary>
internal sealed class SpreadsheetTestCase : TestBase {
    /// <summary>
    /// Decides at the end whether the decoded region is drawn onto its page or kept as a standalone
    /// segment.
    /// </summary>
    private bool combineWithPage;
    /// <summary>
    /// Hold the bits decoded from the first pair of flag words and, only when its Huffman bit is
    /// set, from the second pair. Process queries both after ReadFlags.
    /// </summary>
    private FlagReader primaryReader = new FlagReader();
    private ValueReader secondaryReader = new ValueReader();
    /// <summary>
    /// Refinement offsets, two per axis. ReadFlags fills them only when refinement is on with
    /// template 0, otherwise they stay zero, and they are passed to the region.
    /// </summary>
    private short[] refinementX = new short[2];
    private short[] refinementY = new short[2];

    public SpreadsheetTestCase(RecordParser2 parser, bool combineWithPage)
        : base(parser) {
        this.combineWithPage = combineWithPage;
    }

    public override void Process() {
        if (RecordParser2.Verbose) {
            Console.WriteLine(StringTable.GetLabel(-535569738));
        }

        // Base processing runs first, then ReadFlags, so the stream is positioned at the instance
        // count words.
        base.Process();
        ReadFlags();

        short[] instanceWords = new short[4];
        source.ReadShortArray(instanceWords);
        long instanceCount = IntegerBitPacking.CombineShortsToInt(instanceWords);
        if (RecordParser2.Verbose) {
            Console.WriteLine(StringTable.GetLabel(-535569718) + instanceCount.ToString());
        }

        int referredCount = pendingState.GetReferredCount();
        int[] referredSegments = pendingState.GetReferredSegments();
        // Rejects a negative count, or a positive count without enough referred segment numbers,
        // before the loop indexes the array.
        if (referredCount < 0 || (referredCount > 0 && (referredSegments == null || referredCount > referredSegments.Length))) {
            throw new InvalidDataException("Invalid referred segment count in text region segment.");
        }

        var dictionaries = new List<GlyphLoaderBase>();
        long symbolCount = 0L;
        if (RecordParser2.Verbose) {
            Console.WriteLine(StringTable.GetLabel(-535569673) + referredCount.ToString());
        }

        for (int i = 0; i < referredCount; i++) {
            GlyphLoaderBase segment = source.FindRecordByType(referredSegments[i]);
            if (segment == null) {
                throw new InvalidDataException("Referred segment of text region segment not found.");
            }

            // Only referred segments of type 0 count as dictionaries. Each must report a
            // non-negative exported count no larger than its glyph array, and the counts are
            // summed.
            if (segment.GetState().GetSegmentType() == 0) {
                long exportedCount = ((GlyphDictionary)segment).GetExportedCount();
                Formula2[] exportedGlyphs = ((GlyphDictionary)segment).GetExportedGlyphs();
                if (exportedCount < 0L || exportedGlyphs == null || exportedCount > exportedGlyphs.Length) {
                    throw new InvalidDataException("Invalid exported symbol count in referred dictionary.");
                }

                dictionaries.Add(segment);
                symbolCount += exportedCount;
            }
        }

        // The total must stay below int.MaxValue because the code-length table below is allocated
        // with symbolCount + 1 entries.
        if (symbolCount >= int.MaxValue) {
            throw new InvalidDataException("Invalid symbol count in text region segment.");
        }

        // Computes the bits needed to index every symbol, the smallest n with 2^n >= symbolCount.
        // For 5 symbols, size steps through 1, 2 and 4, giving 3. For 0 or 1 symbol it gives 0.
        long symbolCodeLength = 0L;
        for (int size = 1; size < symbolCount; size <<= 1) {
            symbolCodeLength++;
        }

        int symbolIndex = 0;
        Formula2[] symbols = new Formula2[symbolCount];
        foreach (GlyphLoaderBase dictionary in dictionaries) {
            if (dictionary.GetState().GetSegmentType() == 0) {
                Formula2[] exported = ((GlyphDictionary)dictionary).GetExportedGlyphs();
                for (int j = 0; j < exported.Length; j++) {
                    // A dictionary's glyph array can be longer than its exported count, so copying
                    // whole arrays could exceed the total counted above. That case throws instead
                    // of writing past the array.
                    if (symbolIndex >= symbols.Length) {
                        throw new InvalidDataException("Invalid symbol count in text region segment.");
                    }

                    symbols[symbolIndex] = exported[j];
                    symbolIndex++;
                }
            }
        }

        long[,] firstTable = null;
        long[,] deltaTable = null;
        long[,] offsetTable = null;
        long[,] widthTable = null;
        long[,] heightTable = null;
        long[,] xTable = null;
        long[,] yTable = null;
        long[,] sizeTable = null;

        // With the Huffman bit set, each selector from the second flag word picks one of the fixed
        // ColumnTable tables. A selector value not listed leaves that table null.
        bool useHuffman = primaryReader.GetBit(StringTable.GetLabel(-535570329)) != 0;
        if (useHuffman) {
            int selection = secondaryReader.GetBit(StringTable.GetLabel(-535569657));
            if (selection == 0) {
                firstTable = ColumnTable.StripFirstTable0;
            }
            else if (selection == 1) {
                firstTable = ColumnTable.StripFirstTable1;
            }

            selection = secondaryReader.GetBit(StringTable.GetLabel(-535569624));
            if (selection == 0) {
                deltaTable = ColumnTable.StripDeltaTable0;
            }
            else if (selection == 1) {
                deltaTable = ColumnTable.StripDeltaTable1;
            }
            else if (selection == 2) {
                deltaTable = ColumnTable.StripDeltaTable2;
            }

            selection = secondaryReader.GetBit(StringTable.GetLabel(-535569575));
            if (selection == 0) {
                offsetTable = ColumnTable.StripOffsetTable0;
            }
            else if (selection == 1) {
                offsetTable = ColumnTable.StripOffsetTable1;
            }
            else if (selection == 2) {
                offsetTable = ColumnTable.StripOffsetTable2;
            }

            selection = secondaryReader.GetBit(StringTable.GetLabel(-535569590));
            if (selection == 0) {
                widthTable = ColumnTable.RefinementDeltaTable0;
            }
            else if (selection == 1) {
                widthTable = ColumnTable.RefinementDeltaTable1;
            }

            selection = secondaryReader.GetBit(StringTable.GetLabel(-535569540));
            if (selection == 0) {
                heightTable = ColumnTable.RefinementDeltaTable0;
            }
            else if (selection == 1) {
                heightTable = ColumnTable.RefinementDeltaTable1;
            }

            selection = secondaryReader.GetBit(StringTable.GetLabel(-535569554));
            if (selection == 0) {
                xTable = ColumnTable.RefinementDeltaTable0;
            }
            else if (selection == 1) {
                xTable = ColumnTable.RefinementDeltaTable1;
            }

            selection = secondaryReader.GetBit(StringTable.GetLabel(-535569776));
            if (selection == 0) {
                yTable = ColumnTable.RefinementDeltaTable0;
            }
            else if (selection == 1) {
                yTable = ColumnTable.RefinementDeltaTable1;
            }

            // The size table is set only when its selector bit is 0.
            if (secondaryReader.GetBit(StringTable.GetLabel(-535569790)) == 0) {
                sizeTable = ColumnTable.RefinementSizeTable;
            }
        }

        long[][] runCodes = new long[36][];
        long[][] symbolCodes = new long[symbolCount + 1L][];
        if (useHuffman) {
            // Aligns, then reads 35 values with ReadIntAt(4) into the run-code entries. Entries 32
            // to 34 carry fixed first and third values, and entry 35 holds the out-of-band marker
            // and is passed to BuildTable as the count.
            source.Align();
            for (int i = 0; i < 32; i++) {
                runCodes[i] = new long[] { i, source.ReadIntAt(4L), 0L, 0L };
            }

            runCodes[32] = new long[] { 259L, source.ReadIntAt(4L), 2L, 0L };
            runCodes[33] = new long[] { 515L, source.ReadIntAt(4L), 3L, 0L };
            runCodes[34] = new long[] { 523L, source.ReadIntAt(4L), 7L, 0L };
            runCodes[35] = new long[] { 0L, 0L, ColumnTable.OutOfBandMarker };
            runCodes = ColumnTable.BuildTable(runCodes, 35);

            for (int i = 0; i < symbolCount; i++) {
                symbolCodes[i] = new long[] { i, 0L, 0L, 0L };
            }

            // Decodes a code length for every symbol using the run-code table. A value above 512
            // writes value - 512 zero lengths, a value above 256 repeats the previous length value
            // - 256 times, and any other value is the length itself. So 515 gives three zeros and
            // 259 copies the last length three times.
            int position = 0;
            while (position < symbolCount) {
                long code = primaryTable.DecodeValue(runCodes).GetLong();
                if (code > 512L) {
                    code -= 512L;
                    for (; code != 0L && position < symbolCount; code--) {
                        symbolCodes[position++][1] = 0L;
                    }
                }
                else if (code > 256L) {
                    // A repeat run needs a previous length, so it cannot start the list.
                    if (position == 0) {
                        throw new InvalidDataException("Invalid symbol code length run in text region segment.");
                    }

                    code -= 256L;
                    for (; code != 0L && position < symbolCount; position++, code--) {
                        symbolCodes[position][1] = symbolCodes[position - 1][1];
                    }
                }
                else {
                    symbolCodes[position++][1] = code;
                }
            }

            // An extra final entry at index symbolCount gets length 0 and the out-of-band marker
            // before the list goes to BuildTable.
            symbolCodes[symbolCount] = new long[4];
            symbolCodes[symbolCount][1] = 0L;
            symbolCodes[symbolCount][2] = ColumnTable.OutOfBandMarker;
            symbolCodes = ColumnTable.BuildTable(symbolCodes, (int)symbolCount);
            source.Align();
        }
        else {
            // Without Huffman coding no code table is kept. secondaryTable gets the symbol code
            // length computed above and fresh contexts instead.
            symbolCodes = null;
            secondaryTable.SetSymbolCodeLength((int)symbolCodeLength);
            secondaryTable.ResetContexts();
        }

        // The remaining settings come from the first flag word, read with the same label keys that
        // ReadFlags used.
        bool useRefinement = primaryReader.GetBit(StringTable.GetLabel(-535569515)) != 0;
        long logStripSize = primaryReader.GetBit(StringTable.GetLabel(-535569531));
        int referenceCorner = primaryReader.GetBit(StringTable.GetLabel(-535569411));
        int transposed = primaryReader.GetBit(StringTable.GetLabel(-535569460));
        bool defaultPixel = primaryReader.GetBit(StringTable.GetLabel(-535569445)) != 0;
        int combinationOperator = primaryReader.GetBit(StringTable.GetLabel(-535569494));
        int separation = primaryReader.GetBit(StringTable.GetLabel(-535569440));
        int refinementTemplate = primaryReader.GetBit(StringTable.GetLabel(-535569645));

        // Refinement state is prepared only when the refinement bit is set. The offsets read in
        // ReadFlags go to Configure separately.
        if (useRefinement) {
            secondaryTable.InitializeRefinement(refinementTemplate, null);
        }

        Formula2 region = new Formula2(regionWidth, regionHeight, secondaryTable, primaryTable, tertiaryTable);
        region.Configure(useHuffman, useRefinement, instanceCount, logStripSize, symbolCount, symbolCodes, symbolCodeLength, symbols,
            referenceCorner, transposed, defaultPixel, combinationOperator, separation,
            firstTable, deltaTable, offsetTable, widthTable, heightTable, xTable, yTable, sizeTable,
            refinementTemplate, refinementX, refinementY, source);

        // When combining, the region is merged at regionX and regionY into the page record named
        // by the pending state's page number, using the operator from regionFlags rather than one
        // decoded here. Otherwise the region is stored with this segment's number.
        if (combineWithPage) {
            Formula2 page = source.FindWorkbookRecord(pendingState.GetPageNumber()).GetContent();
            if (RecordParser2.Verbose) {
                Console.WriteLine(page?.ToString() + StringTable.GetLabel(-535622646) + region?.ToString());
            }

            int pageOperator = regionFlags.GetBit(BitPatternState.CombinationOperatorKey);
            page.Combine(region, regionX, regionY, pageOperator);
        }
        else {
            region.SetSegmentNumber(GetState().GetSegmentNumber());
            source.AddSegment(region);
        }

        source.Align();
    }

    /// <summary>
    /// Reads two 16-bit words into the primary flags. A second pair follows only when the Huffman
    /// bit is set, and four signed refinement bytes follow only for refinement with template 0, in
    /// the order x0, y0, x1, y1.
    /// </summary>
    private void ReadFlags() {
        short[] flagWords = new short[2];
        source.ReadShortArray(flagWords);
        int flags = IntegerBitPacking.CombineTwoShorts(flagWords);
        primaryReader.Decode(flags);
        if (RecordParser2.Verbose) {
            Console.WriteLine(StringTable.GetLabel(-535569897) + flags.ToString());
        }

        if (primaryReader.GetBit(StringTable.GetLabel(-535570329)) != 0) {
            short[] huffmanWords = new short[2];
            source.ReadShortArray(huffmanWords);
            flags = IntegerBitPacking.CombineTwoShorts(huffmanWords);
            secondaryReader.Decode(flags);
            if (RecordParser2.Verbose) {
                Console.WriteLine(StringTable.GetLabel(-535569878) + flags.ToString());
            }
        }

        bool useRefinement = primaryReader.GetBit(StringTable.GetLabel(-535569515)) != 0;
        int refinementTemplate = primaryReader.GetBit(StringTable.GetLabel(-535569645));
        if (useRefinement && refinementTemplate == 0) {
            refinementX[0] = ReadSignedByte();
            refinementY[0] = ReadSignedByte();
            refinementX[1] = ReadSignedByte();
            refinementY[1] = ReadSignedByte();
        }
    }

    public FlagReader GetPrimaryReader() {
        return primaryReader;
    }

    public ValueReader GetSecondaryReader() {
        return secondaryReader;
    }
}
