/*
 * Decodes the Huffman-coded entropy data of JPEG scans into per-component coefficient blocks.
 * Initialize binds the frame and its component states, and SetTable installs the DC and AC tables.
 * Before each DecodeBlock call, the setters supply the restart interval and the scan's spectral
 * and approximation parameters. DecodeBlock chooses a sequential or progressive loop. The block
 * decoders read symbols through the shared bit reader and write into 64-coefficient blocks via
 * LookupTables2.amfg(). After each MCU, HandleRestart counts toward the restart interval,
 * resynchronises at markers and clears the predictors and the end-of-band run.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

internal sealed class StreamDecompressor
{
    private readonly PooledReadStream byteReader;
    private PixelBuffer2 frame;
    /// <summary>
    /// Per-component states taken from frame.GetTiles(). Their read position serves as each
    /// component's DC predictor, and their margins select the DC and AC table slots.
    /// </summary>
    private RasterTileState[] huffmanTables;
    private int scanComponentCount;
    /// <summary>
    /// restartInterval is the number of MCUs between restart markers, with 0 disabling them;
    /// intervalCountdown counts down to the next marker.
    /// </summary>
    private int restartInterval;
    private int intervalCountdown;
    /// <summary>
    /// The remaining end-of-band run: how many further blocks of a progressive AC scan get no new
    /// coefficients. It is reset to 0 at every restart.
    /// </summary>
    private int buffer;
    /// <summary>
    /// Four slots per table class, indexed by the ids passed to SetTable.
    /// </summary>
    private readonly ProcessorBuffers[] huffmanTablesDC;
    private readonly ProcessorBuffers[] huffmanTablesAC;
    private BitReader5 currentByteReader;
    private readonly FrameBase decodeMcuTemplate;
    private readonly CancellationToken cancellationToken;
    /// <summary>
    /// spectralStart and spectralEnd bound the coefficient indices a scan decodes.
    /// successivePrevious is nonzero for refinement scans, and successive is the bit position that
    /// values are shifted to.
    /// </summary>
    private int spectralStart;
    private int spectralEnd;
    private int successivePrevious;
    private int successive;

    public StreamDecompressor(PooledReadStream byteReader, FrameBase decodeMcuTemplate, CancellationToken cancellationToken)
    {
        this.byteReader = byteReader;
        this.decodeMcuTemplate = decodeMcuTemplate;
        this.cancellationToken = cancellationToken;
        huffmanTablesDC = new ProcessorBuffers[4];
        huffmanTablesAC = new ProcessorBuffers[4];
    }

    /// <summary>
    /// Also restarts the countdown; a value of 0 turns restart handling off.
    /// </summary>
    public void SetSegmentLength(int value)
    {
        restartInterval = value;
        intervalCountdown = value;
    }

    public int GetDirectCodes()
    {
        return spectralStart;
    }

    /// <summary>
    /// The get/set pairs from here map, in order, to spectralStart, spectralEnd, successivePrevious
    /// and successive, whatever their names say. ValidateProgressiveScan checks the values they
    /// set.
    /// </summary>
    public void SetDirectCodes(int value)
    {
        spectralStart = value;
    }

    public int GetDistanceLimit()
    {
        return spectralEnd;
    }

    public void SetDistanceLimit(int value)
    {
        spectralEnd = value;
    }

    public int GetPostfixBits()
    {
        return successivePrevious;
    }

    public void SetPostfixBits(int value)
    {
        successivePrevious = value;
    }

    public int GetWindowBits()
    {
        return successive;
    }

    public void SetWindowBits(int value)
    {
        successive = value;
    }

    /// <summary>
    /// Initialize must run first because frame is read here. Each scan wraps a fresh bit reader
    /// around byteReader.
    /// </summary>
    public void DecodeBlock(int componentCount)
    {
        cancellationToken.ThrowIfCancellationRequested();
        scanComponentCount = componentCount;
        currentByteReader = new BitReader5(byteReader);
        // The combined flag is passed to frame.ApplyFlag, but HasTrailingFlag alone chooses
        // between the progressive and sequential paths below.
        var progressive = frame.HasTrailingFlag() || frame.IsSelected();

        frame.ApplyFlag(progressive);

        if (!frame.HasTrailingFlag())
            DecodeNonInterleaved();
        else
            DecodeProgressive();

        // Moves the underlying stream to where bit reading stopped, so the caller resumes after
        // this scan's data.
        if (currentByteReader.HasMoreData())
            byteReader.Position = currentByteReader.GetLastPosition();
    }

    public void Initialize(PixelBuffer2 frame, IFrameSource source)
    {
        this.frame = frame;
        huffmanTables = frame.GetTiles();

        // Must be called before any DecodeBlock; the frame and source are passed on to the
        // template.
        decodeMcuTemplate.__n89115e7cddab325dadb0b813(frame, source);
    }

    private void DecodeNonInterleaved()
    {
        // A scan with several components is decoded MCU by MCU. A single-component scan is decoded
        // block by block, with its own path when the whole image has only one channel.
        if (scanComponentCount != 1)
        {
            DecodeManyComponents();
            decodeMcuTemplate.alij();
        }
        else
        {
            if (frame.GetChannelCount() == 1)
            {
                DecodeSingleComponentImage();
                decodeMcuTemplate.alij();
            }
            else
                DecodeOneComponent();
        }
    }

    private void DecodeManyComponents()
    {
        int mcuRow, mcuColumn, componentIndex, j, k, linesInMcu;
        var mcuIndex = 0;
        var verticalMcus = frame.GetOffsetY();
        var horizontalMcus = frame.GetOffsetX();
        ref var currentByteReader = ref this.currentByteReader;
        for (mcuRow = 0; mcuRow < verticalMcus; mcuRow++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            for (mcuColumn = 0; mcuColumn < horizontalMcus; mcuColumn++)
            {
                // mcuIndex counts every MCU, so its remainder always equals mcuColumn here.
                var currentMcuInLine = mcuIndex % horizontalMcus;

                for (componentIndex = 0; componentIndex < scanComponentCount; componentIndex++)
                {
                    int mcuComponentId = frame.GetAlphaData()[componentIndex];
                    var huffmanTable = huffmanTables[mcuComponentId];
                    // The table slots come from the component state: GetLeftMargin selects the DC
                    // table and GetTopMargin the AC table.
                    ref var htDC = ref huffmanTablesDC[huffmanTable.GetLeftMargin()];
                    ref var htAC = ref huffmanTablesAC[huffmanTable.GetTopMargin()];

                    var blocksInLine = huffmanTable.GetWidth();
                    linesInMcu = huffmanTable.GetHeight();
                    for (j = 0; j < linesInMcu; j++)
                    {
                        ref var value = ref MemoryMarshal.GetReference(huffmanTable.GetFrame().lnk(j));

                        for (k = 0; k < blocksInLine; k++)
                        {
                            // On a bit-reader error, the template call made at the end of each MCU
                            // row is made once more before stopping.
                            if (currentByteReader.GetErrorFlag())
                            {
                                decodeMcuTemplate.__n60a2429add79072c2199d068();
                                return;
                            }

                            // Each MCU holds blocksInLine blocks per row for this component. With
                            // 2 per row, MCU column 3 uses blocks 6 and 7.
                            var indexInLine = currentMcuInLine * blocksInLine + k;
                            DecodeSequentialMcu(huffmanTable, ref Unsafe.Add(ref value, indexInLine), ref htDC, ref htAC);
                        }
                    }
                }

                mcuIndex++;
                // Restarts are counted once per MCU, after all of the MCU's components.
                HandleRestart();
            }

            // Called once for each finished MCU row.
            decodeMcuTemplate.__n60a2429add79072c2199d068();
        }
    }

    private void DecodeOneComponent()
    {
        var huffmanTable = huffmanTables[frame.GetAlphaData()[0]];
        int countOfLinesInMcu, i;
        ref var currentByteReader = ref this.currentByteReader;
        // A non-interleaved scan walks the component's own scaled block grid rather than the MCU
        // grid, and each block counts as one MCU for restarts.
        var widthInBlocks = huffmanTable.GetScaledWidth();
        var heightInBlocks = huffmanTable.GetScaledHeight();
        ref var htDC = ref huffmanTablesDC[huffmanTable.GetLeftMargin()];
        ref var htAC = ref huffmanTablesAC[huffmanTable.GetTopMargin()];

        for (i = 0; i < heightInBlocks; i++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            ref var value = ref MemoryMarshal.GetReference(huffmanTable.GetFrame().lnk(i));

            for (countOfLinesInMcu = 0; countOfLinesInMcu < widthInBlocks; countOfLinesInMcu++)
            {
                // On an error the scan stops without the template call, leaving later blocks
                // untouched.
                if (currentByteReader.GetErrorFlag())
                    return;

                DecodeSequentialMcu(huffmanTable, ref Unsafe.Add(ref value, countOfLinesInMcu), ref htDC, ref htAC);
                HandleRestart();
            }
        }
    }

    private void DecodeSingleComponentImage()
    {
        var huffmanTable = frame.GetTiles()[0];
        int line, block, mcuRow;
        var verticalMcus = frame.GetOffsetY();
        var widthInBlocks = huffmanTable.GetScaledWidth();
        // Block rows per MCU row come through the component's nested call. Every block counts
        // toward the restart interval, and the template is called after each MCU row.
        var linesInMcu = huffmanTable.__nee36f4598687d5ee2e2acae5().aezx();
        ref var htDC = ref huffmanTablesDC[huffmanTable.GetLeftMargin()];
        ref var htAC = ref huffmanTablesAC[huffmanTable.GetTopMargin()];
        ref var currentByteReader = ref this.currentByteReader;

        for (mcuRow = 0; mcuRow < verticalMcus; mcuRow++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            for (line = 0; line < linesInMcu; line++)
            {
                ref var value = ref MemoryMarshal.GetReference(huffmanTable.GetFrame().lnk(line));

                for (block = 0; block < widthInBlocks; block++)
                {
                    if (currentByteReader.GetErrorFlag())
                    {
                        decodeMcuTemplate.__n60a2429add79072c2199d068();
                        return;
                    }

                    DecodeSequentialMcu(huffmanTable, ref Unsafe.Add(ref value, block), ref htDC, ref htAC);
                    HandleRestart();
                }
            }

            decodeMcuTemplate.__n60a2429add79072c2199d068();
        }
    }

    private void ValidateProgressiveScan()
    {
        var invalid = false;
        // A DC scan (start 0) must end at 0. An AC scan needs start ≤ end ≤ 63 and exactly one
        // component. A refinement scan needs successivePrevious = successive + 1, and successive
        // may not exceed 13. For example, start 1, end 63, successivePrevious 2 and successive 1
        // pass, while successivePrevious 2 with successive 0 throws.
        if (spectralStart == 0)
        {
            if (spectralEnd != 0)
                invalid = true;
        }
        else
        {
            if (spectralEnd < spectralStart || spectralEnd > 63)
                invalid = true;
            if (scanComponentCount != 1)
                invalid = true;
        }

        if (successivePrevious != 0 && successivePrevious - 1 != successive)
            invalid = true;
        if (successive > 13)
            invalid = true;

        if (invalid)
            ThrowHelpers2.ThrowRangeMismatch(spectralStart, spectralEnd, successivePrevious, successive);
    }

    private void DecodeProgressive()
    {
        ValidateProgressiveScan();
        // After validation a multi-component progressive scan can only be a DC scan, so DecodeMcus
        // decodes DC values only.
        if (scanComponentCount == 1)
            DecodeOneComponentInCompleteProgressiveImage();
        else
            DecodeMcus();
    }

    private void DecodeOneComponentInCompleteProgressiveImage()
    {
        var huffmanTable = huffmanTables[frame.GetAlphaData()[0]];
        int cx, j, mcuComponentIndex;
        ref var currentByteReader = ref this.currentByteReader;
        var width = huffmanTable.GetScaledWidth();
        var height = huffmanTable.GetScaledHeight();

        // A spectral start of 0 means a DC scan; any other start is an AC band of this single
        // component.
        if (spectralStart == 0)
        {
            ref var htDC = ref huffmanTablesDC[huffmanTable.GetLeftMargin()];

            for (j = 0; j < height; j++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                ref var value = ref MemoryMarshal.GetReference(huffmanTable.GetFrame().lnk(j));

                for (cx = 0; cx < width; cx++)
                {
                    if (currentByteReader.GetErrorFlag())
                        return;

                    DecodeProgressiveDcMcu(huffmanTable, ref Unsafe.Add(ref value, cx), ref htDC);
                    HandleRestart();
                }
            }
        }
        else
        {
            ref var htAC = ref huffmanTablesAC[huffmanTable.GetTopMargin()];

            for (mcuComponentIndex = 0; mcuComponentIndex < height; mcuComponentIndex++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                ref var value1 = ref MemoryMarshal.GetReference(huffmanTable.GetFrame().lnk(mcuComponentIndex));

                for (var dx = 0; dx < width; dx++)
                {
                    if (currentByteReader.GetErrorFlag())
                        return;

                    DecodeProgressiveAcMcu(ref Unsafe.Add(ref value1, dx), ref htAC);
                    HandleRestart();
                }
            }
        }
    }

    private void DecodeMcus()
    {
        var mcuIndex = 0;
        int h, i, j, k, mcuInLine, indexInMcu;
        var verticalMcus = frame.GetOffsetY();
        var horizontalMcus = frame.GetOffsetX();
        ref var currentByteReader = ref this.currentByteReader;

        for (h = 0; h < verticalMcus; h++)
        {
            for (i = 0; i < horizontalMcus; i++)
            {
                var currentMcuRowInImage = mcuIndex / horizontalMcus;
                var currentMcuInImage = mcuIndex % horizontalMcus;
                for (j = 0; j < scanComponentCount; j++)
                {
                    int mcuComponentId = frame.GetAlphaData()[j];
                    var huffmanTable = huffmanTables[mcuComponentId];
                    ref var htDC = ref huffmanTablesDC[huffmanTable.GetLeftMargin()];
                    mcuInLine = huffmanTable.GetWidth();
                    var linesInMcu = huffmanTable.GetHeight();

                    for (k = 0; k < linesInMcu; k++)
                    {
                        // The block row is the MCU row times the rows per MCU, plus k. With 2 rows
                        // per MCU, MCU row 3 covers block rows 6 and 7.
                        var indexInData = currentMcuRowInImage * linesInMcu + k;
                        ref var value = ref MemoryMarshal.GetReference(huffmanTable.GetFrame().lnk(indexInData));

                        for (indexInMcu = 0; indexInMcu < mcuInLine; indexInMcu++)
                        {
                            if (currentByteReader.GetErrorFlag())
                                return;

                            var indexInLine = currentMcuInImage * mcuInLine + indexInMcu;
                            DecodeProgressiveDcMcu(huffmanTable, ref Unsafe.Add(ref value, indexInLine), ref htDC);
                        }
                    }
                }

                mcuIndex++;
                HandleRestart();
            }
        }
    }

    private void DecodeSequentialMcu(RasterTileState huffmanTable, ref ItemKind value, ref ProcessorBuffers htDC, ref ProcessorBuffers htAC)
    {
        int currentPredicitionOffset, k, dcOffset;
        ref var valueToDecode = ref Unsafe.As<ItemKind, short>(ref value);
        ref var br = ref this.currentByteReader;

        // The Huffman symbol gives the bit count of the DC difference, and ReadBits reads that
        // many bits. Adding the component's running predictor gives the DC value, which is also
        // stored back as the next predictor.
        currentPredicitionOffset = br.ney(ref htDC);
        if (currentPredicitionOffset != 0)
            currentPredicitionOffset = br.ReadBits(currentPredicitionOffset);
        currentPredicitionOffset += huffmanTable.GetReadPosition();
        huffmanTable.SetReadPosition(currentPredicitionOffset);
        valueToDecode = (short)currentPredicitionOffset;
        k = 1;
        do
        {
            // Each AC symbol packs a zero run in its high nibble and a bit count in its low
            // nibble. Symbol 0x23 skips two zeros and reads three bits into the next position.
            dcOffset = br.ney(ref htAC);
            var highOffset = dcOffset >> 4;
            dcOffset = dcOffset & 15;
            if (dcOffset != 0)
            {
                k += highOffset;
                dcOffset = br.ReadBits(dcOffset);
                // If a run overshoots, the block stops here rather than writing beyond its 64
                // coefficients.
                if (k > 63)
                    return;
                // k is the position in coefficient order, and LookupTables2.amfg() maps it to the
                // storage offset within the block.
                Unsafe.Add(ref valueToDecode, (int)LookupTables2.amfg()[k++]) = (short)dcOffset;
            }
            else
            {
                // A bit count of 0 with run 0 ends the block; a bit count of 0 with any other run
                // skips 16 coefficients.
                if (highOffset == 0)
                    return;

                k += 16;
            }
        } while (k < 64);
    }

    private void DecodeProgressiveAcMcu(ref ItemKind value, ref ProcessorBuffers htAC)
    {
        ref var valueToDecode = ref Unsafe.As<ItemKind, short>(ref value);

        // In the first pass of an AC band, a pending end-of-band run means this block gets no
        // coefficients, so the run is only decremented.
        if (successivePrevious == 0)
        {
            if (buffer != 0)
            {
                buffer--;
                return;
            }

            ref var br = ref this.currentByteReader;
            int decoded, zeroRun, i;

            for (i = spectralStart; i <= spectralEnd; i++)
            {
                decoded = br.ney(ref htAC);
                zeroRun = decoded >> 4;
                decoded = decoded & 15;
                // With a bit count of 0 and run 15, this step plus the loop's i++ skips 16
                // positions.
                i += zeroRun;
                if (decoded != 0)
                {
                    decoded = br.ReadBits(decoded);
                    if (i > 63)
                        return;
                    // Values are scaled to their approximation bit: with successive 2, a decoded 3
                    // is stored as 12.
                    Unsafe.Add(ref valueToDecode, (int)LookupTables2.amfg()[i]) = (short)(decoded << successive);
                }
                else if (zeroRun != 15)
                {
                    // A bit count of 0 with run r below 15 starts a run of 2^r blocks plus r extra
                    // bits. For r = 2 and extra bits 3 that is 7 blocks; subtracting the current
                    // block leaves 6.
                    buffer = 1 << zeroRun;
                    if (zeroRun != 0)
                    {
                        br.EnsureBits();
                        buffer += br.TakeBits(zeroRun);
                    }

                    buffer--;
                    return;
                }
            }

            return;
        }

        DecodeProgressiveAcRefinement(ref valueToDecode, ref htAC);
    }

    private void DecodeProgressiveDcMcu(RasterTileState huffmanTable, ref ItemKind value, ref ProcessorBuffers htDC)
    {
        ref var valueToDecode = ref Unsafe.As<ItemKind, short>(ref value);
        ref var br = ref this.currentByteReader;

        // A first DC scan adds the difference to the predictor and shifts by successive. A
        // refinement scan ORs in one new bit at that position, so with successive 1 a set bit adds
        // 2.
        if (successivePrevious == 0)
        {
            var dcOffset = br.ney(ref htDC);
            if (dcOffset != 0)
                dcOffset = br.ReadBits(dcOffset);
            dcOffset += huffmanTable.GetReadPosition();
            huffmanTable.SetReadPosition(dcOffset);
            valueToDecode = (short)(dcOffset << successive);
        }
        else
        {
            br.EnsureBits();
            valueToDecode |= (short)(br.TakeBits(1) << successive);
        }
    }

    private void DecodeProgressiveAcRefinement(ref short valueToDecode, ref ProcessorBuffers htAC)
    {
        ref var br = ref this.currentByteReader;
        int prevDecode1, prevDecode2, i;
        // New coefficients in a refinement scan are ±1 at the current bit position, for example +4
        // or -4 when successive is 2.
        var positive = 1 << successive;
        var negative = -1 << successive;

        i = spectralStart;
        // Without a pending end-of-band run, symbols are decoded; with one, the whole band goes
        // straight to refinement below.
        if (buffer == 0)
        {
            for (; i <= spectralEnd; i++)
            {
                prevDecode1 = br.ney(ref htAC);
                prevDecode2 = prevDecode1 >> 4;
                prevDecode1 = prevDecode1 & 15;
                // Here the bit count is 0 or 1; a 1 adds one new coefficient whose sign comes from
                // the next bit.
                if (prevDecode1 != 0)
                {
                    br.EnsureBits();
                    if (br.TakeBits(1) != 0)
                    {
                        prevDecode1 = positive;
                    }
                    else
                    {
                        prevDecode1 = negative;
                    }
                }
                else if (prevDecode2 != 15)
                {
                    // Starts an end-of-band run and leaves the loop; the section below refines the
                    // rest of this band and counts this block off the run.
                    buffer = 1 << prevDecode2;
                    if (prevDecode2 == 0) break;
                    br.EnsureBits();
                    buffer += br.TakeBits(prevDecode2);
                    break;
                }

                // Walks forward: each coefficient that is already nonzero takes one correction
                // bit, and each zero counts the run down. With run 2, the third zero position
                // receives the new coefficient.
                do
                {
                    ref var decodeValue = ref Unsafe.Add(ref valueToDecode, (int)LookupTables2.amfg()[i]);
                    if (decodeValue != 0)
                    {
                        br.EnsureBits();
                        // A correction moves the value one step away from zero, and only when that
                        // bit is not already set, so it is never applied twice.
                        if (br.TakeBits(1) != 0 && (decodeValue & positive) == 0)
                            decodeValue = (short)(decodeValue + (short)(decodeValue >= 0 ? positive : negative));
                    }
                    else
                    {
                        if (--prevDecode2 < 0)
                            break;
                    }

                    i++;
                } while (i <= spectralEnd);

                // The i < 64 check keeps the write inside the block when the band ends before a
                // zero position is found.
                if (prevDecode1 != 0 && i < 64)
                    Unsafe.Add(ref valueToDecode, (int)LookupTables2.amfg()[i]) = (short)prevDecode1;
            }
        }

        // During an end-of-band run, each nonzero coefficient left in the band still takes its
        // correction bit; then one block is counted off the run.
        if (buffer > 0)
        {
            for (; i <= spectralEnd; i++)
            {
                ref var valueDataA = ref Unsafe.Add(ref valueToDecode, (int)LookupTables2.amfg()[i]);
                if (valueDataA != 0)
                {
                    br.EnsureBits();
                    if (br.TakeBits(1) != 0 && (valueDataA & positive) == 0)
                        valueDataA = (short)(valueDataA + (short)(valueDataA >= 0 ? positive : negative));
                }
            }

            buffer--;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ResetValuesDecoder()
    {
        // Clears every component's DC predictor, the end-of-band run and the bit reader, which a
        // restart marker requires.
        for (var i = 0; i < huffmanTables.Length; i++)
        {
            huffmanTables[i].SetReadPosition(0);
        }

        buffer = 0;
        currentByteReader.Reset();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool HandleRestart()
    {
        // Runs after each MCU. When the countdown reaches zero and the last byte is 0xFF with no
        // marker found next, nothing is reset and the countdown is not restored.
        if (restartInterval > 0)
            if ((--intervalCountdown) == 0)
            {
                if (currentByteReader.GetLastByte() == 255 && !currentByteReader.SeekNextMarker())
                    return false;

                intervalCountdown = restartInterval;

                // At an end marker only the decoder state is reset. Otherwise the underlying
                // stream first jumps to where the bit reader stopped.
                if (currentByteReader.IsEndMarker())
                {
                    ResetValuesDecoder();
                    return true;
                }
                else if (currentByteReader.HasMoreData())
                {
                    byteReader.Position = currentByteReader.GetLastPosition();
                    ResetValuesDecoder();
                    return true;
                }
            }

        return false;
    }

    /// <summary>
    /// Class 0 fills the DC slots and any other class fills the AC slots. The id must be 0–3, or
    /// the array access throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetTable(int tableClass, int id, ReadOnlySpan<byte> Size, ReadOnlySpan<byte> ValueOffset, Span<uint> DecodingTable)
    {
        (tableClass == 0 ? huffmanTablesDC : huffmanTablesAC)[id] = new ProcessorBuffers(Size, ValueOffset, DecodingTable);
    }
}
