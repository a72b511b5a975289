/*
 * Decodes a Huffman-coded pixel stream with back-references, all read through one shared bit
 * reader, so every step must consume bits in the stream's exact order. Each symbol is a literal, a
 * copy of earlier output given by length and distance prefixes, or, in DecodePixels, a color-cache
 * index. DecodePixels produces 32-bit pixels and DecodeImage runs it on a temporary hv before
 * writing rows out. DecodeBytes produces one byte per pixel and reports progress every 16 rows.
 * Huffman groups are picked per tile through GetHuffmanGroup, and ReadHuffmanCode and
 * ReadCodeLengths build the tables that ReadSymbol walks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed partial class LosslessDecoder
{
    // Reader over the compressed bit stream.
    private readonly cfy bitReader;

    private readonly RenderContext renderContext;

    private readonly MemoryAllocatorBase memoryAllocator;

    public LosslessDecoder(cfy reader, MemoryAllocatorBase allocator, RenderContext context)
    {
        bitReader = reader;
        memoryAllocator = allocator;
        renderContext = context;
    }

    /// <summary>
    /// Plane codes above this length are plain distances; smaller ones index bfi.rso.
    /// </summary>
    private static readonly int DistanceMapLength = bfi.rso.Length;

    private static readonly int[] HuffmanTableSizes = new int[] { 2954, 2956, 2958, 2962, 2970, 2986, 3018, 3082, 3212, 3468, 3980, 5004 };

    private static readonly int CodeLengthCodeCount = CodeLengthCodeOrder.Length;

    /// <summary>
    /// Order in which code-length code lengths appear in the stream; codes not read keep length
    /// zero.
    /// </summary>
    private static ReadOnlySpan<byte> CodeLengthCodeOrder => new byte[] { 17, 18, 0, 1, 2, 3, 4, 5, 16, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };

    private static ReadOnlySpan<byte> LiteralMap => new byte[] { 0, 1, 1, 1, 0 };

    public void DecodeImage<TPixel>(RowAccessor<TPixel> pixels, int width, int height)
        where TPixel : unmanaged, IElement<TPixel>
    {
        using (var image = new hv(width, height, this.memoryAllocator))
        {
            this.DecodeImageStream(image, width, height, true);
            this.DecodePixels(image, image.gya().Memory.Span);
            this.WritePixels(image, pixels, width, height);
        }
    }

    public void DecodePixels(hv image, Span<uint> pixels)
    {
        var curBitPos = 0;

        var xSize = image.gxs();
        var ySize = image.gxu();
        var y = curBitPos / xSize;
        var x = curBitPos % xSize;
        var colorCacheBits = image.gxw().GetRowStart();
        var colorCache = image.gxw().GetTokens();
        // Symbols below 256 are literals, 256 to 279 are copy-length prefixes, and 280 up to this
        // limit index the color cache; anything higher is invalid data.
        var colorCacheLimit = 280 + colorCacheBits;
        // Tile mask for switching Huffman groups: with a mask of 3, the group is looked up again
        // at x = 0, 4, 8 and so on.
        var lengthBitMask = image.gxw().GetColumnCount();

        var lengthSpan = GetHuffmanGroup(image.gxw(), x, y);

        var totalPixels = xSize * ySize;
        var curPixel = 0;
        var curProcessedPixel = curPixel;

        while (curPixel < totalPixels)
        {
            if ((x & lengthBitMask) == 0)
                lengthSpan = GetHuffmanGroup(image.gxw(), x, y);

            // When qpk reports true, the whole pixel is qpi and no bits are read.
            if (lengthSpan[0].qpk())
            {
                pixels[curPixel] = lengthSpan[0].qpi();
                this.AdvancePixel(ref x, ref y, xSize, colorCache, ref curPixel, pixels, ref curProcessedPixel);

                continue;
            }

            this.bitReader.yvn();

            int literalCode;

            // The packed path reads the pixel in one lookup. A return of zero means
            // ReadPackedSymbols already wrote the pixel; other values are non-literal codes
            // handled below.
            if (lengthSpan[0].qpm())
            {
                literalCode = (int)this.ReadPackedSymbols(lengthSpan, pixels, curPixel);

                // Each yvo check stops decoding as soon as it reports true, leaving later pixels
                // as they were.
                if (this.bitReader.yvo())
                    break;

                if (literalCode == 0)
                {
                    this.AdvancePixel(ref x, ref y, xSize, colorCache, ref curPixel, pixels, ref curProcessedPixel);

                    continue;
                }
            }
            else
            {
                literalCode = (int)this.ReadSymbol(lengthSpan[0].qpf()[0]);
            }

            if (this.bitReader.yvo())
                break;

            if (literalCode < 256)
            {
                if (lengthSpan[0].qpg())
                {
                    // When qpg reports true, only the code read goes into bits 8 to 15 and the
                    // rest comes from qpi.
                    pixels[curPixel] = lengthSpan[0].qpi() | (uint)(literalCode << 8);
                }
                else
                {
                    // The other channels come from trees 1, 2 and 3 and are packed as A in bits 24
                    // to 31, R in 16 to 23, the first symbol in 8 to 15 and B in 0 to 7.
                    var literalCodeTempR = this.ReadSymbol(lengthSpan[0].qpf()[1]);
                    this.bitReader.yvn();
                    var literalCodeTempB = this.ReadSymbol(lengthSpan[0].qpf()[2]);
                    var literalCodeTempA = this.ReadSymbol(lengthSpan[0].qpf()[3]);
                    if (this.bitReader.yvo())
                        break;

                    pixels[curPixel] = ((uint)((byte)literalCodeTempA) << 24)
                        | ((uint)((byte)literalCodeTempR) << 16)
                        | ((uint)((byte)literalCode) << 8)
                        | (byte)literalCodeTempB;
                }

                this.AdvancePixel(ref x, ref y, xSize, colorCache, ref curPixel, pixels, ref curProcessedPixel);
            }
            else if (literalCode < 280)
            {
                var lengthCode = literalCode - 256;

                var length = this.GetCopyLength(lengthCode);

                // The distance prefix comes from tree 4, after the length's extra bits have been
                // read.
                var distanceSymbol = this.ReadSymbol(lengthSpan[0].qpf()[4]);

                this.bitReader.yvn();

                var distanceCode = this.GetCopyDistance((int)distanceSymbol);
                var distToken = PlaneCodeToDistance(xSize, distanceCode);

                if (this.bitReader.yvo())
                    break;

                CopyBlock(pixels, curPixel, distToken, length);

                curPixel += length;
                x += length;

                // A copy can span rows: with xSize 10, x 8 and length 15, x goes 23, 13, 3 while y
                // rises by two.
                while (x >= xSize)
                {
                    x -= xSize;
                    y++;
                }

                // The loop head only switches groups when x lands on a tile start, so a copy
                // ending mid-tile must look the group up here.
                if ((x & lengthBitMask) != 0)
                    lengthSpan = GetHuffmanGroup(image.gxw(), x, y);

                if (colorCache == null)
                    continue;

                // After a block copy operation, add the copied pixels to the color cache.
                for (; curProcessedPixel < curPixel; curProcessedPixel++)
                    colorCache.aebp(pixels[curProcessedPixel]);
            }
            else if (literalCode < colorCacheLimit)
            {
                var index = literalCode - 280;

                // Every decoded pixel must enter the cache before a lookup, so the backlog since
                // curProcessedPixel is added first; literalCode 280 is index 0.
                for (; curProcessedPixel < curPixel; curProcessedPixel++)
                    colorCache.aebp(pixels[curProcessedPixel]);

                pixels[curPixel] = colorCache.aebq(index);
                this.AdvancePixel(ref x, ref y, xSize, colorCache, ref curPixel, pixels, ref curProcessedPixel);
            }
            else
            {
                ThrowHelper4.ThrowInvalidData(StringResources.GetString(1104327244));
            }
        }
    }

    /// <summary>
    /// Advances one pixel. At row end it wraps to the next row and feeds that row's pending pixels
    /// into the color cache, when one exists, leaving curProcessedPixel equal to curPixel.
    /// </summary>
    private void AdvancePixel(ref int x, ref int y, int xSize, dcr colorCache, ref int curPixel, Span<uint> pixels, ref int curProcessedPixel)
    {
        x++;
        curPixel++;

        if (x < xSize)
            return;

        x = 0;
        y++;

        if (colorCache != null)
        {
            while (curProcessedPixel < curPixel)
            {
                colorCache.aebp(pixels[curProcessedPixel]);
                curProcessedPixel++;
            }
        }
    }

    private int ReadHuffmanCode(int alphabetSize, int[] lengths, Span<ChunkRef> table)
    {
        var simpleCode = this.bitReader.yvk();

        // lengths is reused, so it is cleared over the whole alphabet before any length is set.
        for (var i = 0; i < alphabetSize; i++)
            lengths[i] = 0;

        // A simple code gives one or two symbols length 1; the flag picks a 1-bit or 8-bit first
        // symbol.
        if (simpleCode)
        {
            var numSymbols = this.bitReader.yvj(1) + 1;
            var isFirstSymbolEight = this.bitReader.yvj(1);
            var firstSymbol = this.bitReader.yvj(isFirstSymbolEight == 0 ? 1 : 8);

            lengths[(int)firstSymbol] = 1;

            if (numSymbols == 2)
            {
                // The second symbol is always stored in eight bits.
                firstSymbol = this.bitReader.yvj(8);
                lengths[(int)firstSymbol] = 1;
            }
        }
        else
        {
            var lengthOfCode = new int[CodeLengthCodeCount];
            // At least four lengths are read, each with yvj(3), and placed by CodeLengthCodeOrder;
            // a count above CodeLengthCodeCount is invalid data.
            var numCodeLengths = this.bitReader.yvj(4) + 4;

            if (numCodeLengths > CodeLengthCodeCount)
                ThrowHelper4.ThrowInvalidData(StringResources.GetString(1104327558));

            for (var j = 0; j < numCodeLengths; j++)
                lengthOfCode[CodeLengthCodeOrder[j]] = (int)this.bitReader.yvj(3);

            this.ReadCodeLengths(table, lengthOfCode, alphabetSize, lengths);
        }

        // The root table uses 8 bits, matching the 255 mask in ReadSymbol; the builder's result is
        // returned to the caller.
        return HuffmanCoder.BuildDecodeTable(table, 8, lengths, alphabetSize);
    }

    private void ReadCodeLengths(Span<ChunkRef> table, int[] codeLengthCodeLengths, int numSymbols, int[] codeLengths)
    {
        var symbol = 0;
        var prevCodeLen = 8;

        // Code-length codes use a 7-bit root, matched by the 127 mask below; a zero result from
        // the builder is invalid data.
        if (HuffmanCoder.BuildDecodeTable(table, 7, codeLengthCodeLengths, CodeLengthCodeCount) == 0)
            ThrowHelper4.ThrowInvalidData(StringResources.GetString(1104327645));

        int maxSymbol;

        // An optional limit caps how many code-length symbols are read. The field width is 2 + 2 ×
        // yvj(3), so a value of 1 gives a 4-bit field, and the limit is 2 plus that field.
        if (this.bitReader.yvk())
        {
            var lengthNumberSlot = 2 + 2 * (int)this.bitReader.yvj(3);
            maxSymbol = 2 + (int)this.bitReader.yvj(lengthNumberSlot);
        }
        else
        {
            maxSymbol = numSymbols;
        }

        while (symbol < numSymbols)
        {
            // Each explicit length or repeat uses one unit of the limit; reaching zero ends
            // reading and leaves the remaining lengths as they were.
            if (maxSymbol-- == 0)
                break;

            this.bitReader.yvn();

            var codeIndex = (int)(this.bitReader.yvm() & 127);
            var entry = table[codeIndex];

            this.bitReader.yvl(entry.GetOffset());

            var codeLengthSlot = entry.GetSize();

            // Slots 0 to 15 are explicit lengths; a non-zero one becomes the length that slot 16
            // repeats, which starts at 8.
            if (codeLengthSlot < 16)
            {
                codeLengths[symbol++] = (int)codeLengthSlot;

                if (codeLengthSlot != 0)
                    prevCodeLen = (int)codeLengthSlot;

                continue;
            }

            // Slot 16 repeats the last non-zero length and higher slots repeat zero; each slot's
            // extra-bit count and base come from eov.
            var useLastNonZero = codeLengthSlot == 16;

            var slot = codeLengthSlot - 16;
            var extraBits = eov.anva[(int)slot];
            var repeatOffset = eov.anvb[(int)slot];

            var repeatCount = (int)(this.bitReader.yvj(extraBits) + repeatOffset);

            // A repeat running past numSymbols stops reading and leaves the later lengths at the
            // zero ReadHuffmanCode set.
            if (symbol + repeatCount > numSymbols)
                return;

            var codeLength = useLastNonZero ? prevCodeLen : 0;

            while (repeatCount-- > 0)
                codeLengths[symbol++] = codeLength;
        }
    }

    public void DecodeBytes(bx context)
    {
        // Output is written through a byte view of the image's uint buffer, one byte per decoded
        // pixel.
        var pixels = MemoryMarshal.Cast<uint, byte>(context.fpy().gya().Memory.Span);
        var curBitPos = 0;
        // curColumn is the column and curBitPos the current row, both starting at zero.
        var curColumn = 0;

        var image = context.fpy();
        var width = image.gxs();
        var imageHeight = image.gxu();
        var huffmanImage = image.gxw();

        var curPixelCount = 0;
        var totalPixelCount = width * imageHeight;
        var length = totalPixelCount;

        var height = imageHeight;

        var lengthBitMask = huffmanImage.GetColumnCount();

        var lengthSpan = curPixelCount < length ? GetHuffmanGroup(huffmanImage, curColumn, curBitPos) : default;

        while (!this.bitReader.yvh() && curPixelCount < length)
        {
            if ((curColumn & lengthBitMask) == 0)
                lengthSpan = GetHuffmanGroup(huffmanImage, curColumn, curBitPos);

            this.bitReader.yvn();

            // Only tree 0 is read: codes below 256 are the byte itself, 256 to 279 are copies, and
            // there is no color cache.
            var code = (int)this.ReadSymbol(lengthSpan[0].qpf()[0]);

            if (code < 256)
            {
                pixels[curPixelCount] = (byte)code;

                curPixelCount++;
                curColumn++;

                if (curColumn >= width)
                {
                    curColumn = 0;
                    curBitPos++;

                    // Progress is reported through context.fqg whenever the completed row count is
                    // divisible by 16 and not above height.
                    if (curBitPos <= height && curBitPos % 16 == 0)
                        context.fqg(curBitPos);
                }
            }
            else if (code < 280)
            {
                var lengthCode = code - 256;

                // distance holds the copy length and distToken the backward offset in bytes.
                var distance = this.GetCopyLength(lengthCode);
                var distanceSymbol = (int)this.ReadSymbol(lengthSpan[0].qpf()[4]);

                this.bitReader.yvn();

                var distanceCode = this.GetCopyDistance(distanceSymbol);
                var distToken = PlaneCodeToDistance(width, distanceCode);

                // The copy needs distToken bytes already written behind it and distance bytes of
                // room ahead; otherwise it is invalid data.
                if (curPixelCount >= distToken && totalPixelCount - curPixelCount >= distance)
                    CopyBlockBytes(pixels, curPixelCount, distToken, distance);
                else
                    ThrowHelper4.ThrowInvalidData(StringResources.GetString(1104327436));

                curPixelCount += distance;
                curColumn += distance;

                while (curColumn >= width)
                {
                    curColumn -= width;
                    curBitPos++;

                    if (curBitPos <= height && curBitPos % 16 == 0)
                        context.fqg(curBitPos);
                }

                // A copy ending mid-tile needs its group refreshed, but only while pixels remain.
                if (curPixelCount < length && (curColumn & lengthBitMask) > 0)
                    lengthSpan = GetHuffmanGroup(huffmanImage, curColumn, curBitPos);
            }
            else
            {
                ThrowHelper4.ThrowInvalidData(StringResources.GetString(1104327466));
            }

            this.bitReader.yvi(this.bitReader.yvo());
        }

        // The final report clamps the row count to height.
        context.fqg(curBitPos > height ? height : curBitPos);
    }

    // Sets the size of the image and its Huffman metadata.
    private void UpdateDecoder(hv image, int xSize, int ySize)
    {
        var bits = image.gxw().GetRowCount();
        image.gxt(xSize);
        image.gxv(ySize);
        image.gxw().SetCellCount(cpc.abed(xSize, bits));
        // bits 0 gives a mask of -1, which matches only x = 0, so one group serves a whole row;
        // bits 2 gives mask 3.
        image.gxw().SetColumnCount(bits == 0 ? -1 : (1 << bits) - 1);
    }

    private uint ReadPackedSymbols(Span<bal> huffmanGroup, Span<uint> pixels, int currPixelIndex)
    {
        // Six bits index the packed table. An offset below 256 marks a complete literal pixel
        // whose offset is its total bit length; an offset of 256 or more marks a non-literal code
        // that consumes offset − 256 bits.
        var code = (uint)(this.bitReader.yvm() & 63);
        var huffmanCode = huffmanGroup[0].qpo()[(int)code];

        if (huffmanCode.GetOffset() < 256)
        {
            this.bitReader.yvl(huffmanCode.GetOffset());
            pixels[currPixelIndex] = huffmanCode.GetSize();

            return 0;
        }

        this.bitReader.yvl(huffmanCode.GetOffset() - 256);
        return huffmanCode.GetSize();
    }

    private void BuildPackedTable(bal huffmanGroup)
    {
        for (uint huffIndex = 0; huffIndex < 64; huffIndex++)
        {
            var key = huffIndex;
            ref var packed = ref huffmanGroup.qpo()[(int)key];
            var huffCode = huffmanGroup.qpf()[0][(int)key];

            // A non-literal first symbol is stored with 256 added to its bit length as the marker
            // ReadPackedSymbols tests.
            if (huffCode.GetSize() >= 256)
            {
                packed.SetOffset(huffCode.GetOffset() + 256);
                packed.SetSize(huffCode.GetSize());
            }
            else
            {
                packed.SetOffset(0);
                packed.SetSize(0);

                // Each channel's bits are shifted out of key before the next lookup, and channel
                // symbols land at shifts 8, 16, 0 and 24 to match the unpacked literal layout.
                key >>= AccumulateCode(huffCode, 8, ref packed);
                key >>= AccumulateCode(huffmanGroup.qpf()[1][(int)key], 16, ref packed);
                key >>= AccumulateCode(huffmanGroup.qpf()[2][(int)key], 0, ref packed);
                key >>= AccumulateCode(huffmanGroup.qpf()[3][(int)key], 24, ref packed);
            }
        }
    }

    private uint ReadSymbol(Span<ChunkRef> table)
    {
        // The low 8 bits index the root. A root entry whose offset exceeds 8 needs extraBits more
        // bits: 8 bits are consumed, the entry's size jumps to a sub-table and the next bits index
        // it. For offset 10, extraBits is 2 and bits & 3 picks the sub-entry.
        var bits = (uint)this.bitReader.yvm();
        var entry = table.Slice((int)bits & 255);
        var extraBits = entry[0].GetOffset() - 8;

        if (extraBits > 0)
        {
            this.bitReader.yvl(8);
            bits = (uint)this.bitReader.yvm();
            entry = entry.Slice((int)entry[0].GetSize());
            entry = entry.Slice((int)bits & ((1 << extraBits) - 1));
        }

        // The chosen entry's offset is the number of bits it consumes and its size is the decoded
        // symbol.
        this.bitReader.yvl(entry[0].GetOffset());
        return entry[0].GetSize();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int GetCopyLength(int lengthCode)
    {
        // Lengths use the same prefix scheme as distances.
        return this.GetCopyDistance(lengthCode);
    }

    private int GetCopyDistance(int distCode)
    {
        // Codes 0 to 3 give values 1 to 4 with no extra bits. For distCode 5, extraBits is 1 and
        // offset is 3 << 1 = 6, giving 7 plus yvj(1).
        if (distCode < 4)
            return distCode + 1;

        var extraBits = (distCode - 2) >> 1;
        var offset = (2 + (distCode & 1)) << extraBits;

        return (int)(offset + this.bitReader.yvj(extraBits) + 1);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Span<bal> GetHuffmanGroup(ScanState metadata, int x, int y)
    {
        // Callers read element 0 of the returned span as the group for this tile.
        var index = GetMetaIndex(metadata.GetWordBuffer(), metadata.GetCellCount(), metadata.GetRowCount(), x, y);

        return metadata.GetRowLines().AsSpan((int)index);
    }

    private static int PlaneCodeToDistance(int width, int planeCode)
    {
        if (planeCode > DistanceMapLength)
            return planeCode - DistanceMapLength;

        var distanceCode = bfi.rso[planeCode - 1];

        // The entry's high bits give rows back and 8 minus its low four bits give the column
        // shift; the result, yOffset × width + xOffset, is raised to at least 1.
        var yOffset = distanceCode >> 4;
        var xOffset = 8 - (distanceCode & 0xF);
        var localDisplacement = yOffset * width + xOffset;

        if (localDisplacement < 1)
            return 1;

        return localDisplacement;
    }

    private static void CopyBlock(Span<uint> pixels, int curPixel, int distanceOffset, int length)
    {
        var start = curPixel - distanceOffset;

        if (start < 0)
            ThrowHelper4.ThrowInvalidData(StringResources.GetString(1104327547));

        // When distance is at least length, the ranges do not overlap and a block copy is used.
        if (distanceOffset >= length)
        {
            pixels.Slice(start, length).CopyTo(pixels.Slice(curPixel));
            return;
        }

        // Overlapping copy, element by element.
        var source = pixels.Slice(start);
        var destination = pixels.Slice(curPixel);

        // Forward order makes a short distance repeat a pattern: distance 1 and length 4 write the
        // previous pixel four times.
        for (var i = 0; i < length; i++)
            destination[i] = source[i];
    }

    private static void CopyBlockBytes(Span<byte> pixels, int curPixel, int distanceOffset, int length)
    {
        if (distanceOffset >= length)
        {
            pixels.Slice(curPixel - distanceOffset, length).CopyTo(pixels.Slice(curPixel));
            return;
        }

        var destination = pixels.Slice(curPixel);
        var source = pixels.Slice(curPixel - distanceOffset);

        for (var i = 0; i < length; i++)
            destination[i] = source[i];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int AccumulateCode(ChunkRef code, int shift, ref ChunkRef dst)
    {
        // Adds the code's bit length to the running total and ORs its symbol in at the given
        // shift; the bit length is returned so BuildPackedTable can shift key.
        dst.SetOffset(dst.GetOffset() + code.GetOffset());
        dst.SetSize(dst.GetSize() | code.GetSize() << shift);

        return code.GetOffset();
    }
}
