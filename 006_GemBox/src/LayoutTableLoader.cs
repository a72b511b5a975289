/*
 * Decodes a segment that builds a table of glyph bitmaps and exports a chosen subset of them. Load
 * first reads the header flags, offsets and counts, then places the exported glyphs of every
 * referred type 0 segment at the start of the table. New glyphs are decoded in groups that share
 * one height, with each glyph's width delta-coded, using either Huffman tables or arithmetic
 * coding as the flags choose. Alternating run lengths then mark which of the imported and new
 * glyphs are exported, and the coding contexts may be kept for a later segment to reuse.
 */
using System;

internal sealed class LayoutTableLoader : BuilderBase
{
    /// <summary>
    /// exportedCount is the number of glyphs this segment hands on, and newCount is the number it
    /// decodes itself. Both come from the header and are non-negative after ReadHeader.
    /// </summary>
    private int exportedCount;
    private int newCount;
    /// <summary>
    /// Signed offset pairs read by ReadHeader and passed to the bitmap readers: four generic pairs
    /// for template 0 and one for other templates, and two refinement pairs for refinement template
    /// 0.
    /// </summary>
    private short[] genericAtX = new short[4];
    private short[] genericAtY = new short[4];
    private short[] refinementAtX = new short[2];
    private short[] refinementAtY = new short[2];
    private ExternalTable[] exportedGlyphs;

    private SymbolDictionaryFlags settings = new SymbolDictionaryFlags();
    private ContextStats genericContexts;
    private ContextStats refinementContexts;

    public LayoutTableLoader(SegmentReader2 reader) : base(reader)
    {
    }

    public override void Load()
    {
        if (SegmentReader2.DebugLog)
        {
            Console.WriteLine(ResourceStrings.GetString(-1865164703));
        }

        // The header must be read first, because every flag, offset and count used below comes
        // from it.
        ReadHeader();

        long index, symbolIndex;
        long height;
        var useHuffman = false;
        var inputCount = 0;
        ExternalTable[] glyphs;
        long position;
        long totalWidth;
        LayoutTableLoader lastLoader;

        for (index = 0; index < Header.GetReferredSegmentCount(); index++)
        {
            var segment = Reader.FindSegmentByNumber(Header.GetReferredSegments()[index]);

            if (segment.GetHeader().GetSegmentType() == 0)
            {
                // Type 0 segments are cast to this class, so each one must be a LayoutTableLoader.
                // The checked addition turns an overflowing sum into an OverflowException instead
                // of a wrapped value.
                inputCount = checked(inputCount + ((LayoutTableLoader)segment).exportedCount);
            }
        }

        // The total of imported and new glyphs must fit in an int and be at least the number
        // exported, since every exported glyph is taken from that total.
        if ((long)inputCount + newCount > int.MaxValue || exportedCount > (long)inputCount + newCount)
        {
            throw new InvalidOperationException();
        }

        var codeLength = 0;

        // codeLength is the smallest n with 2^n at least the glyph total. For 5 glyphs, index goes
        // 1, 2, 4, 8 and codeLength ends at 3; a total of 0 or 1 gives 0.
        for (index = 1; index < inputCount + newCount; index <<= 1)
        {
            codeLength++;
        }

        glyphs = new ExternalTable[inputCount + newCount];
        position = 0;
        lastLoader = null;

        // Imported glyphs are laid out in referred segment order, and lastLoader ends as the last
        // type 0 segment, whose contexts may be reused below.
        for (index = 0; index < Header.GetReferredSegmentCount(); index++)
        {
            var segment = Reader.FindSegmentByNumber(Header.GetReferredSegments()[index]);
            
            if (segment.GetHeader().GetSegmentType() == 0)
            {
                lastLoader = (LayoutTableLoader)segment;

                for (symbolIndex = 0; symbolIndex < lastLoader.exportedCount; symbolIndex++)
                {
                    glyphs[position++] = lastLoader.exportedGlyphs[symbolIndex];
                }
            }
        }

        long[,] heightTable = null;
        long[,] widthTable = null;
        long[,] bitmapSizeTable = null;
        long[,] aggregateTable = null;

        useHuffman = settings.GetFlagValue(ResourceStrings.GetString(-1865164381)) != 0;
        var heightSelection = settings.GetFlagValue(ResourceStrings.GetString(-1865164412));
        var widthSelection = settings.GetFlagValue(ResourceStrings.GetString(-1865164301));
        var bitmapSizeSelection = settings.GetFlagValue(ResourceStrings.GetString(-1865164318));
        var aggregateSelection = settings.GetFlagValue(ResourceStrings.GetString(-1865164324));

        index = 0;

        // Under Huffman coding, each selection flag picks the fixed table used to decode heights,
        // widths, bitmap sizes and aggregate counts.
        if (useHuffman)
        {
            if (heightSelection == 0)
            {
                heightTable = SymbolDecoder.TableD;
            }
            else if (heightSelection == 1)
            {
                heightTable = SymbolDecoder.TableE;
            }

            if (widthSelection == 0)
            {
                widthTable = SymbolDecoder.TableB;
            }
            else if (widthSelection == 1)
            {
                widthTable = SymbolDecoder.TableC;
            }

            if (bitmapSizeSelection == 0)
            {
                bitmapSizeTable = SymbolDecoder.TableA;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = SymbolDecoder.TableA;
            }
        }

        var contextUsed = settings.GetFlagValue(ResourceStrings.GetString(-1865164747));
        var template = settings.GetFlagValue(ResourceStrings.GetString(-1865164793));

        if (!useHuffman)
        {
            // Contexts carry over from the last imported segment only when the flag asks for it
            // and such a segment exists; otherwise they start fresh. The symbol id contexts are
            // sized by codeLength.
            if (contextUsed != 0 && lastLoader != null)
            {
                ArithmeticDecoder.ResetGenericStats(template, lastLoader.genericContexts);
            }
            else
            {
                ArithmeticDecoder.ResetGenericStats(template, null);
            }

            ArithmeticDecoder.ResetSymbolIdStats(codeLength);
            ArithmeticDecoder.Start();
        }

        var refinementAggregate = settings.GetFlagValue(ResourceStrings.GetString(-1865164395));
        var refinementTemplate = settings.GetFlagValue(ResourceStrings.GetString(-1865164683));

        if (refinementAggregate != 0)
        {
            if (contextUsed != 0 && lastLoader != null)
            {
                ArithmeticDecoder.ResetRefinementStats(refinementTemplate, lastLoader.refinementContexts);
            }
            else
            {
                ArithmeticDecoder.ResetRefinementStats(refinementTemplate, null);
            }
        }

        // Widths are stored only in the Huffman case without refinement, where the glyphs of one
        // height class are cut from a single shared bitmap once the class ends.
        var symbolWidths = new long[newCount];

        height = 0;
        index = 0;

        while (index < newCount)
        {
            long heightDelta = 0, width;
            var widthDelta = 0L;
            long refinementCount;
            ExternalTable glyph, aggregateGlyph;

            // Each height class starts with a delta added to the previous class height. A delta
            // that would take the height to zero or below is only reported in the debug log.
            heightDelta = useHuffman ? HuffmanDecoder.Decode(heightTable).Length() : ArithmeticDecoder.DecodeInt(ArithmeticDecoder.HeightStats).Length();

            if (heightDelta < 0 && -heightDelta >= height && SegmentReader2.DebugLog)
            {
                Console.WriteLine(ResourceStrings.GetString(-1865164622));
            }

            height += heightDelta;
            width = 0;
            totalWidth = 0;
            // symbolIndex marks the first glyph of this height class, for slicing the shared
            // bitmap at the end.
            symbolIndex = index;

            while (true)
            {
                var widthResult = useHuffman ? HuffmanDecoder.Decode(widthTable) : ArithmeticDecoder.DecodeInt(ArithmeticDecoder.WidthStats);
                
                // A width result that is not complete ends the current height class, and the outer
                // loop then reads the next height delta.
                if (!widthResult.IsComplete())
                {
                    break;
                }

                // A class that would decode more glyphs than newCount is rejected.
                if (index >= newCount)
                {
                    throw new InvalidOperationException();
                }

                widthDelta = widthResult.Length();

                if (widthDelta < 0 && -widthDelta >= width && SegmentReader2.DebugLog)
                {
                    Console.WriteLine(ResourceStrings.GetString(-1865164662));
                }

                // Widths are delta-coded within a class: deltas 5, 2 and -1 give widths 5, 7 and
                // 6.
                width += widthDelta;

                if (useHuffman && refinementAggregate == 0)
                {
                    symbolWidths[index] = width;
                    totalWidth += width;
                }
                else if (refinementAggregate == 1)
                {
                    refinementCount = useHuffman ? HuffmanDecoder.Decode(aggregateTable).Length() : ArithmeticDecoder.DecodeInt(ArithmeticDecoder.AggregateStats).Length();

                    // An aggregate count of 1 makes the glyph a refinement of one earlier glyph,
                    // chosen by id and shifted by dx and dy. Other counts build the glyph as a
                    // text region made of earlier glyphs.
                    if (refinementCount == 1)
                    {
                        long symbolId, refinementDx, refinementDy;

                        if (useHuffman)
                        {
                            symbolId = Reader.ReadBytesAt(codeLength);
                            refinementDx = HuffmanDecoder.Decode(SymbolDecoder.TableO).Length();
                            refinementDy = HuffmanDecoder.Decode(SymbolDecoder.TableO).Length();
                            Reader.AlignToByte();
                            ArithmeticDecoder.Start();
                        }
                        else
                        {
                            symbolId = (int)ArithmeticDecoder.DecodeSymbolId(codeLength, ArithmeticDecoder.SymbolIdStats);
                            refinementDx = ArithmeticDecoder.DecodeInt(ArithmeticDecoder.RefinementDxStats).Length();
                            refinementDy = ArithmeticDecoder.DecodeInt(ArithmeticDecoder.RefinementDyStats).Length();
                        }

                        // Only glyphs already in the table may be referenced: imported ones and
                        // new ones decoded before this one, so the id must be below inputCount
                        // plus index.
                        if (symbolId < 0 || symbolId >= inputCount + index)
                        {
                            throw new InvalidOperationException();
                        }

                        var reference = glyphs[symbolId];

                        glyph = new ExternalTable(width, height, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
                        glyph.ReadRefinementBitmap(refinementTemplate, false, reference, refinementDx, refinementDy, refinementAtX, refinementAtY);
                        glyphs[inputCount + index] = glyph;
                    }
                    else
                    {
                        aggregateGlyph = new ExternalTable(width, height, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
                        aggregateGlyph.ReadTextRegion(useHuffman, true, refinementCount, 0, inputCount + index, null, codeLength, glyphs, 0, 0, false, 1, 0, SymbolDecoder.TableF, SymbolDecoder.TableH, SymbolDecoder.TableK, SymbolDecoder.TableO, SymbolDecoder.TableO, SymbolDecoder.TableO, SymbolDecoder.TableO, SymbolDecoder.TableA, refinementTemplate, refinementAtX, refinementAtY, Reader);
                        glyphs[inputCount + index] = aggregateGlyph;
                    }
                }
                else
                {
                    // This branch covers arithmetic coding without refinement: each glyph is
                    // decoded on its own as a generic bitmap of its width and height.
                    glyph = new ExternalTable(width, height, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
                    glyph.ReadGenericBitmap(false, template, false, false, null, genericAtX, genericAtY, 0);
                    glyphs[inputCount + index] = glyph;
                }

                index++;
            }

            if (useHuffman && refinementAggregate == 0)
            {
                // A Huffman height class is stored as one bitmap as wide as its summed widths. A
                // size of 0 means the rows are stored as raw bytes; any other size is passed to
                // ReadGenericBitmap with its first flag set.
                var bitmapSize = HuffmanDecoder.Decode(bitmapSizeTable).Length();
                Reader.AlignToByte();

                glyph = new ExternalTable(totalWidth, height, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);

                if (bitmapSize == 0)
                {
                    // Rows fill whole bytes, and when totalWidth is not a multiple of 8, only the
                    // first padding bits of a row's last byte are used. For totalWidth 13,
                    // rowBytes is 2 and padding is 5, so the last byte yields bits 7 down to 3,
                    // giving 8 + 5 = 13 pixels.
                    var padding = totalWidth % 8;
                    var rowBytes = (int)Math.Ceiling(totalWidth / 8d);

                    var data = new short[height * ((totalWidth + 7) >> 3)];
                    Reader.ReadBytes(data);

                    // Bytes are copied row by row so each row can be unpacked into pixels, most
                    // significant bit first, below.
                    var rows = new short[height][];
                    var offset = 0;

                    for (int row = 0; row < height; row++)
                    {
                        rows[row] = new short[rowBytes];

                        for (var column = 0; column < rowBytes; column++)
                        {
                            rows[row][column] = data[offset];
                            offset++;
                        }
                    }

                    var y = 0;
                    var x = 0;

                    for (var rowIndex = 0; rowIndex < height; rowIndex++)
                    {
                        for (var byteIndex = 0; byteIndex < rowBytes; byteIndex++)
                        {
                            if (byteIndex == rowBytes - 1)
                            {
                                var lastValue = rows[rowIndex][byteIndex];

                                for (var bit = 7; bit >= (padding == 0 ? 0 : 8 - padding); bit--)
                                {
                                    var lastMask = (short)(1 << bit);
                                    var lastPixel = (lastValue & lastMask) >> bit;

                                    glyph.SetPixel(x, y, lastPixel);
                                    x++;
                                }

                                y++;
                                x = 0;
                            }
                            else
                            {
                                var value = rows[rowIndex][byteIndex];

                                for (var bit = 7; bit >= 0; bit--)
                                {
                                    var mask = (short)(1 << bit);
                                    var pixel = (value & mask) >> bit;

                                    glyph.SetPixel(x, y, pixel);
                                    x++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    glyph.ReadGenericBitmap(true, 0, false, false, null, null, null, bitmapSize);
                }

                long offsetX = 0;
                
                // The shared bitmap is cut left to right into the class's glyphs: widths 3 and 5
                // give slices starting at x 0 and x 3.
                for (; symbolIndex < index; symbolIndex++)
                {
                    glyphs[inputCount + symbolIndex] = glyph.GetSlice(offsetX, 0, symbolWidths[symbolIndex], height);
                    offsetX += symbolWidths[symbolIndex];
                }
            }
        }

        // Export flags come as alternating run lengths over all imported and new glyphs, starting
        // with a run that is not exported. For 5 glyphs, runs 2 and 3 skip the first two glyphs
        // and export the last three.
        exportedGlyphs = new ExternalTable[exportedCount];
        
        var exporting = false;
        symbolIndex = index = 0;

        while (index < inputCount + newCount)
        {
            var runLength = 0L;
            var copied = 0L;

            runLength = useHuffman ? HuffmanDecoder.Decode(SymbolDecoder.TableA).Length() : ArithmeticDecoder.DecodeInt(ArithmeticDecoder.ExportStats).Length();

            // A run may not pass the end of the table, and an exported run may not exceed the room
            // left in exportedGlyphs.
            if (runLength < 0 || runLength > inputCount + newCount - index)
            {
                throw new InvalidOperationException();
            }

            if (exporting)
            {
                if (runLength > exportedCount - symbolIndex)
                {
                    throw new InvalidOperationException();
                }
                for (copied = 0; copied < runLength; copied++)
                {
                    exportedGlyphs[symbolIndex++] = glyphs[index++];
                }
            }
            else
            {
                index += runLength;
            }

            exporting = !exporting;
        }

        var retainContexts = settings.GetFlagValue(ResourceStrings.GetString(-1865164768));

        // When the flag is 1 under arithmetic coding, the stored contexts are replaced with
        // copies, which a later segment referring to this one reads when it sets up its own
        // contexts.
        if (!useHuffman && retainContexts == 1)
        {
            genericContexts = genericContexts.Copy();

            if (refinementAggregate == 1)
            {
                refinementContexts = refinementContexts.Copy();
            }
        }

        // Leaves the reader on a byte boundary after the coded data.
        Reader.AlignToByte();
    }

    private void ReadHeader()
    {
        // The two flag bytes are read into shorts and combined by ToInt16; every later choice here
        // and in Load reads its flag from settings.
        var flagBytes = new short[2];
        Reader.ReadBytes(flagBytes);

        var flags = ArrayDecoder.ToInt16(flagBytes);

        settings.SetFlags(flags);

        if (SegmentReader2.DebugLog)
        {
            Console.WriteLine(ResourceStrings.GetString(-1865164226) + flags);
        }

        var useHuffman = settings.GetFlagValue(ResourceStrings.GetString(-1865164381));
        var template = settings.GetFlagValue(ResourceStrings.GetString(-1865164793));

        // Offset pairs are present only for arithmetic coding: four for template 0 and one for any
        // other template, each value read as a signed byte.
        if (useHuffman == 0)
        {
            if (template == 0)
            {
                genericAtX[0] = ReadSignedByte();
                genericAtY[0] = ReadSignedByte();
                genericAtX[1] = ReadSignedByte();
                genericAtY[1] = ReadSignedByte();
                genericAtX[2] = ReadSignedByte();
                genericAtY[2] = ReadSignedByte();
                genericAtX[3] = ReadSignedByte();
                genericAtY[3] = ReadSignedByte();
            }
            else
            {
                genericAtX[0] = ReadSignedByte();
                genericAtY[0] = ReadSignedByte();
            }
        }

        var refinementAggregate = settings.GetFlagValue(ResourceStrings.GetString(-1865164395));
        var refinementTemplate = settings.GetFlagValue(ResourceStrings.GetString(-1865164683));

        if (refinementAggregate != 0 && refinementTemplate == 0)
        {
            refinementAtX[0] = ReadSignedByte();
            refinementAtY[0] = ReadSignedByte();
            refinementAtX[1] = ReadSignedByte();
            refinementAtY[1] = ReadSignedByte();
        }

        var exportedBytes = new short[4];
        Reader.ReadBytes(exportedBytes);

        var exported = ArrayDecoder.ToInt32(exportedBytes);

        // Negative counts are rejected, which keeps exportedCount and newCount usable as array
        // sizes in Load.
        if (exported < 0)
        {
            throw new InvalidOperationException();
        }

        exportedCount = exported;

        if (SegmentReader2.DebugLog)
        {
            Console.WriteLine(ResourceStrings.GetString(-1865164605) + exported);
        }

        var newBytes = new short[4];
        Reader.ReadBytes(newBytes);

        var created = ArrayDecoder.ToInt32(newBytes);

        if (created < 0)
        {
            throw new InvalidOperationException();
        }

        newCount = created;

        if (SegmentReader2.DebugLog)
        {
            Console.WriteLine(ResourceStrings.GetString(-1865162970) + created);
        }
    }

    /// <summary>
    /// The primary accessors read and write exportedCount, and the secondary pair below does the
    /// same for newCount.
    /// </summary>
    public int GetPrimaryCount()
    {
        return exportedCount;
    }

    public void SetPrimaryCount(int count)
    {
        exportedCount = count;
    }

    public int GetSecondaryCount()
    {
        return newCount;
    }

    public void SetSecondaryCount(int count)
    {
        newCount = count;
    }

    /// <summary>
    /// Null until Load has finished, because the array is created only after all new glyphs are
    /// decoded.
    /// </summary>
    public ExternalTable[] GetOutputGlyphs()
    {
        return exportedGlyphs;
    }

    public SymbolDictionaryFlags GetSettings()
    {
        return settings;
    }

    public void SetSettings(SymbolDictionaryFlags value)
    {
        settings = value;
    }
}
