/*
 * Picks intra prediction modes for a grid of macroblocks visited in raster order, and builds and
 * names signature algorithm identifiers for certificates and keys. IntraMacroblockEncoder copies
 * each macroblock's 16x16 luma and two 8x8 chroma blocks into a 32-byte-stride work buffer and
 * keeps left and top edge samples for prediction. It scores candidate modes, writes the chosen
 * ones into a plane holding one byte per 4x4 block, and costs coefficients using neighbour context
 * bits packed into one word per column. AdvanceMacroblock and ResetRow move the shared position
 * fields together. AlgorithmHelper uses BouncyCastle ASN.1 types, adding RSASSA-PSS parameters
 * when that signature OID is chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.X509;

/// <summary>
/// The mbX/mbY position and every offset derived from it describe the same macroblock, so they must
/// only move through AdvanceMacroblock or ResetRow.
/// </summary>
internal sealed class IntraMacroblockEncoder
{
    private readonly int mbWidth;
    private readonly int mbHeight;
    private readonly int predictionStride;
    /// <summary>
    /// Start index in predictionModes of the top samples for each 4x4 block, in block order (index
    /// = row*4 + column). Each column to the right adds 4 and each row down subtracts 4, so block 5
    /// (row 1, column 1) starts at 17. Its corner sample is one index lower, its left samples run
    /// downward below that, and its top-right samples follow its four top samples.
    /// </summary>
    private readonly byte[] topLeftOffsets = 
    {
		17,
		21,
		25,
		29,
		13,
		17,
		21,
		25,
		9,
		13,
		17,
		21,
		5,
		9,
		13,
		17
	};
    /// <summary>
    /// Index into macroblocks of the current macroblock, equal to mbY*mbWidth + mbX.
    /// </summary>
    private int mbIndex;
    /// <summary>
    /// Index into coefficientFlags of the current column's context word. Entry 0 stays the left
    /// neighbour of column 0 on every row.
    /// </summary>
    private int flagsIndex;
    /// <summary>
    /// Offset in reconPlane of the current macroblock's top-left 4x4 mode byte.
    /// </summary>
    private int planeOffset;
    /// <summary>
    /// lumaTopOffset and chromaTopOffset point at this column's saved top line: 16 luma bytes, or 8
    /// U bytes followed by 8 V bytes.
    /// </summary>
    private int lumaTopOffset;
    private int chromaTopOffset;
    private int mbX;
    private int mbY;
    private readonly byte[] predictionBuffer;
    private byte[] frontBuffer;
    private byte[] backBuffer;
    private readonly byte[] residualBuffer;
    private readonly byte[] leftLumaEdge;
    private readonly byte[] leftChromaEdge;
    private readonly sbyte[] motionVectorCache;
    private readonly byte[] lumaPlane;
    private readonly byte[] chromaPlane;
    private readonly byte[] reconPlane;
    /// <summary>
    /// One word per macroblock column plus a leading entry. After PackCoefficientFlags a word
    /// serves both as the left context of the next column and as the top context of the same column
    /// on the next row.
    /// </summary>
    private readonly uint[] coefficientFlags;
    private readonly sbyte[] motionVectorTable;
    private readonly byte[] predictionModes;
    private int modeCursor;
    private int blockIndex;
    private readonly int[] horizontalSums;
    private readonly int[] verticalSums;
    private long costTotal;
    private readonly long[,] costTable;
    private long thresholdCost;
    private int remainingBlocks;
    private readonly byte[] scratchBuffer;
    private readonly short[] coefficientBuffer;
    private readonly int[] blockCosts;
    private readonly MacroblockInfo[] macroblocks;
    public IntraMacroblockEncoder(byte[] luma, byte[] chroma, uint[] flags, MacroblockInfo[] blocks, byte[] recon, sbyte[] vectors, int width, int height)
    {
        lumaPlane = luma;
        chromaPlane = chroma;
        coefficientFlags = flags;
        macroblocks = blocks;
        reconPlane = recon;
        motionVectorTable = vectors;
        motionVectorCache = new sbyte[4];
        mbWidth = width;
        mbHeight = height;
        mbIndex = 0;
        flagsIndex = 1;
        lumaTopOffset = 0;
        chromaTopOffset = 0;
        // The mode plane holds one byte per 4x4 block, four per macroblock, plus one extra byte
        // per row. For width 2 the stride is 9, and macroblock row 1 starts at 9 + 1*4*9 = 45.
        predictionStride = 4*width + 1;
        planeOffset = predictionStride;
        // Work-buffer layout with a 32-byte row stride: luma in columns 0–15, U in 16–23 and V in
        // 24–31.
        predictionBuffer = new byte[512];
        SetFrontBuffer( new byte[512]);
        SetBackBuffer( new byte[512]);
        residualBuffer = new byte[1792];
        leftLumaEdge = new byte[32];
        leftChromaEdge = new byte[32];
        horizontalSums = new int[9];
        verticalSums = new int[9];
        // A ring of 37 edge samples. Entries 0–15 hold the left column from bottom to top, 16
        // holds the corner, 17–32 the top row and 33–36 the four samples above and to the right.
        predictionModes = new byte[37];
        costTable = new long[4, 3];
        scratchBuffer = new byte[512];
        coefficientBuffer = new short[272];
        blockCosts = new int[16];
        byte fill = 204;
        GetPredictionBuffer().AsSpan().Fill(fill);
        GetFrontBuffer().AsSpan().Fill(fill);
        GetBackBuffer().AsSpan().Fill(fill);
        GetResidualBuffer().AsSpan().Fill(fill);
        GetLeftLumaEdge().AsSpan().Fill(fill);
        GetLeftChromaEdge().AsSpan().Fill(fill);
        GetScratchBuffer().AsSpan().Fill(fill);
        // Resets position, remaining count, edge lines, context words and cost table before the
        // first macroblock.
        ResetState();
    }

    public int GetMbX() => mbX;

    public void SetMbX(int value) => mbX = value;

    public int GetMbY() => mbY;

    public void SetMbY(int value) => mbY = value;

    public byte[] GetPredictionBuffer() => predictionBuffer;

    public byte[] GetFrontBuffer() => frontBuffer;

    public void SetFrontBuffer(byte[] value) => frontBuffer = value;

    public byte[] GetBackBuffer() => backBuffer;

    public void SetBackBuffer(byte[] value) => backBuffer = value;

    public byte[] GetResidualBuffer() => residualBuffer;

    public byte[] GetLeftLumaEdge() => leftLumaEdge;

    public byte[] GetLeftChromaEdge() => leftChromaEdge;

    public sbyte[] GetMotionVectorCache() => motionVectorCache;

    public byte[] GetLumaPlane() => lumaPlane;

    public byte[] GetChromaPlane() => chromaPlane;

    public byte[] GetReconPlane() => reconPlane;

    public int GetPlaneOffset() => planeOffset;

    public uint[] GetCoefficientFlags() => coefficientFlags;

    public sbyte[] GetMotionVectorTable() => motionVectorTable;

    public byte[] GetPredictionModes() => predictionModes;

    public int GetModeCursor() => modeCursor;

    public void SetModeCursor(int value) => modeCursor = value;

    public int GetBlockIndex() => blockIndex;

    public void SetBlockIndex(int value) => blockIndex = value;

    public int[] GetHorizontalSums() => horizontalSums;

    public int[] GetVerticalSums() => verticalSums;

    public long GetCostTotal() => costTotal;

    public void SetCostTotal(long value) => costTotal = value;

    public long[,] GetCostTable() => costTable;

    public long GetThresholdCost() => thresholdCost;

    public void SetThresholdCost(long value) => thresholdCost = value;

    public int GetRemainingBlocks() => remainingBlocks;

    public void SetRemainingBlocks(int value) => remainingBlocks = value;

    public byte[] GetScratchBuffer() => scratchBuffer;

    public short[] GetCoefficientBuffer() => coefficientBuffer;

    public int[] GetBlockCosts() => blockCosts;

    public MacroblockInfo GetCurrentMacroblock() => GetMacroblocks( )[mbIndex];

    private MacroblockInfo[] GetMacroblocks() => macroblocks;

    public void ReinitializeState() => ResetState();

    public void NoOp()
    {
    }

    /// <summary>
    /// Builds the edge ring for 4x4 prediction from the saved left and top edges, points the cursor
    /// at block 0 and loads the neighbour context flags.
    /// </summary>
    public void PrepareLumaEdges()
    {
        SetBlockIndex(0);
        SetModeCursor(topLeftOffsets[0]);
        int index = 0;
        for( ; index < 17; index++)
        {
            // Reversed copy: ring index 0 takes the bottom left sample leftLumaEdge[16], and ring
            // index 16 takes the corner leftLumaEdge[0].
            GetPredictionModes( )[index] = GetLeftLumaEdge( )[15 - index + 1];
        }

        Span<byte> top = GetLumaPlane( ).AsSpan(lumaTopOffset);
        index = 0;
        for( ; index < 16; index++)
        {
            GetPredictionModes( )[17 + index] = top[index];
        }

        // Only a macroblock with a right neighbour has real top-right samples. The last column
        // repeats the final top sample (ring index 32) four times.
        if(GetMbX( ) < mbWidth - 1)
        {
            index = 16;
            for( ; index < 20; index++)
            {
                GetPredictionModes( )[17 + index] = top[index];
            }
        }
        else
        {
            index = 16;
            for( ; index < 20; index++)
            {
                GetPredictionModes( )[17 + index] = GetPredictionModes( )[32];
            }
        }

        UnpackCoefficientFlags();
    }

    /// <summary>
    /// Copies the current macroblock's source pixels into the prediction buffer, padding a partial
    /// macroblock at the right or bottom picture border by repeating its last column and row. When
    /// updateEdges is set, it also refreshes the left and top edges from the source pixels around
    /// the macroblock.
    /// </summary>
    public void ReconstructMacroblock(Span<byte> lumaSource, Span<byte> uSource, Span<byte> vSource, int lumaStride, int chromaStride, int width, int height, bool updateEdges)
    {
        int chromaOffset;
        // Folds the 16-row step into one multiply. With mbX = 2, mbY = 1 and stride 64, (64 +
        // 2)*16 = 1056 = 16*64 + 32.
        int lumaOffset = (GetMbY( ) * lumaStride + GetMbX( )) * 16;
        chromaOffset = (GetMbY( ) * chromaStride + GetMbX( )) * 8;
        int chromaWidth;
        int chromaHeight;
        int lumaWidth;
        int lumaHeight;
        Span<byte> lumaBlock = lumaSource.Slice(lumaOffset);
        Span<byte> uBlock = uSource.Slice(chromaOffset);
        Span<byte> vBlock = vSource.Slice(chromaOffset);
        // Width left inside the picture, capped at 16. For width 40 and mbX = 2 this gives 8, so
        // the remaining 8 columns are padding.
        lumaWidth = Math.Min(width - GetMbX() * 16, 16);
        lumaHeight = Math.Min(height - GetMbY() * 16, 16);
        // Chroma size rounds up, so a 5-pixel luma width needs 3 chroma columns.
        chromaWidth = lumaWidth + 1 >> 1;
        chromaHeight = lumaHeight + 1 >> 1;
        Span<byte> lumaTarget = GetPredictionBuffer().AsSpan(0);
        Span<byte> uTarget = GetPredictionBuffer().AsSpan(16);
        Span<byte> vTarget = GetPredictionBuffer().AsSpan(24);
        CopyBlock(lumaBlock, lumaStride, lumaTarget, lumaWidth, lumaHeight, 16);
        CopyBlock(uBlock, chromaStride, uTarget, chromaWidth, chromaHeight, 8);
        CopyBlock(vBlock, chromaStride, vTarget, chromaWidth, chromaHeight, 8);
        if(!updateEdges)
        {
            return;
        }

        Span<byte> topLuma;
        // The first column has no left neighbour, so it gets the fixed edge values from
        // InitializeLeftEdges.
        if(GetMbX( ) == 0)
        {
            InitializeLeftEdges();
        }
        else
        {
            Span<byte> leftLuma = GetLeftLumaEdge().AsSpan();
            Span<byte> leftU = GetLeftChromaEdge().AsSpan(0, 16);
            Span<byte> leftV = GetLeftChromaEdge().AsSpan(16, 16);
            if(GetMbY( ) == 0)
            {
                // On the first row there is no pixel above-left, so each corner takes 127.
                leftLuma[0] = 127;
                leftU[0] = 127;
                leftV[0] = 127;
            }
            else
            {
                leftLuma[0] = lumaSource[lumaOffset - 1 - lumaStride];
                leftU[0] = uSource[chromaOffset - 1 - chromaStride];
                leftV[0] = vSource[chromaOffset - 1 - chromaStride];
            }

            // Reads the column just left of the macroblock with the row stride as step, repeating
            // the last read sample past the picture's bottom.
            CopyLine(lumaSource.Slice(lumaOffset - 1), lumaStride, leftLuma.Slice(1), lumaHeight, 16);
            CopyLine(uSource.Slice(chromaOffset - 1), chromaStride, leftU.Slice(1), chromaHeight, 8);
            CopyLine(vSource.Slice(chromaOffset - 1), chromaStride, leftV.Slice(1), chromaHeight, 8);
        }

        topLuma = GetLumaPlane( ).AsSpan(lumaTopOffset, 16);
        if(GetMbY( ) == 0)
        {
            // The first row has no line above. The 16 chroma bytes cover the U and V halves, and
            // the method returns before reading above the picture.
            topLuma.Fill(127);
            GetChromaPlane( ).AsSpan(chromaTopOffset, 16).Fill(127);
            return;
        }

        CopyLine(lumaSource.Slice(lumaOffset - lumaStride), 1, topLuma, lumaWidth, 16);
        CopyLine(uSource.Slice(chromaOffset - chromaStride), 1, GetChromaPlane( ).AsSpan(chromaTopOffset, 8), chromaWidth, 8);
        CopyLine(vSource.Slice(chromaOffset - chromaStride), 1, GetChromaPlane( ).AsSpan(chromaTopOffset + 8, 8), chromaWidth, 8);
    }

    /// <summary>
    /// Chooses between 16x16 and 4x4 luma partitions by how even the 16 values from
    /// ComputeBlockSums are, then always returns 0. For any values, total² is at most 16 times the
    /// sum of squares, and is equal to it only when all values are equal. A higher threshold
    /// therefore demands more even values: quality 0 gives 8 and quality 50 gives 12. All-zero
    /// values fail the strict test and take 4x4 with every mode 0.
    /// </summary>
    public int DecideIntraLuma(int quality)
    {
        int index;
        uint total;
        uint squares;
        int level = quality;
        int threshold = 8 + 9 * level / 100;
        byte[] modes;
        Span<uint> sums = stackalloc uint[16];
        index = 0;
        for( ; index < 16; index += 4)
        {
            // Each call covers one band of four 4x4 blocks: offsets 0, 128, 256 and 384 are rows
            // 0, 4, 8 and 12 of the 32-stride buffer.
            MathHelpers2.ComputeBlockSums(GetPredictionBuffer( ).AsSpan(index * 32), sums.Slice(index, 4));
        }

        total = 0;
        squares = 0;
        index = 0;
        for( ; index < 16; index++)
        {
            total += sums[index];
            squares += sums[index]*sums[index];
        }

        if(threshold*squares < total*total)
        {
            FillIntra16x16(0);
        }
        else
        {
            modes = new byte[16];
            FillIntra4x4(modes);
        }

        return 0;
    }

    /// <summary>
    /// Scores each 16x16 candidate prediction against the source block and records the
    /// highest-scoring mode. Only a strictly higher score replaces the best, so on a tie the lower
    /// mode number is kept.
    /// </summary>
    public int SelectBestIntra16x16()
    {
        int mode;
        int bestScore;
        int bestMode;
        int score;
        int modeCount = 2;
        bestScore = -1;
        bestMode = 0;
        PrepareLumaPredictors();
        for(mode = 0; mode < modeCount; mode++)
        {
            BlockMatcher matcher = new BlockMatcher();
            matcher.Evaluate(GetPredictionBuffer().AsSpan(0), GetResidualBuffer().AsSpan(PredictionUtil.Luma16x16Offsets[mode]), 0, 16);
            score = matcher.GetScore();
            if(score > bestScore)
            {
                bestScore = score;
                bestMode = mode;
            }
        }

        FillIntra16x16(bestMode);
        return bestScore;
    }

    /// <summary>
    /// Chooses a mode for each of the 16 blocks in turn, updating the edge ring after each so later
    /// blocks predict from earlier ones. The summed score replaces the 16x16 choice only if it
    /// beats bestScore.
    /// </summary>
    public int SelectIntra4x4Modes(int bestScore)
    {
        int slot;
        int mode;
        BlockMatcher[] matchers;
        byte[] modes = new byte[16];
        BlockMatcher total;
        int totalScore;
        int best;
        int score;
        int modeCount = 2;
        total = new BlockMatcher();
        slot = 0;
        PrepareLumaEdges();
        do
        {
            // best is reset per block, while slot carries over between blocks.
            best = -1;
            matchers = new BlockMatcher[2];
            Span<byte> source = GetPredictionBuffer().AsSpan(EncodingTables.BlockOffsets[GetBlockIndex()]);
            ApplyPredictionPattern();
            for(mode = 0; mode < modeCount; mode++)
            {
                matchers[slot] = new BlockMatcher();
                matchers[slot].Evaluate(source, GetResidualBuffer().AsSpan(PredictionUtil.Intra4x4Offsets[mode]), 0, 1);
                score = matchers[slot].GetScore();
                if(score > best)
                {
                    best = score;
                    modes[GetBlockIndex()] = (byte)mode;
                    // slot always points at the matcher that is not the current best, so the next
                    // candidate may overwrite it. After the loop slot ^ 1 names the best. For
                    // example, if mode 0 wins, is stored in slot 0, and slot becomes 1, a worse
                    // mode 1 then lands in slot 1 and slot ^ 1 still gives 0.
                    slot ^= 1;
                }
            }

            matchers[slot ^ 1].AddTo(total);
        }
        while(AdvanceIntra4x4Mode(GetPredictionBuffer().AsSpan(0)));

        totalScore = total.GetScore();
        if(totalScore > bestScore)
        {
            FillIntra4x4(modes);
            bestScore = totalScore;
        }

        return bestScore;
    }

    /// <summary>
    /// Returns the highest chroma score, but stores the mode with the lowest score, with mode 0
    /// kept on ties.
    /// </summary>
    public int SelectChromaMode()
    {
        int mode;
        int score;
        int bestScore = -1;
        int lowestScore = 0;
        int lowestMode = 0;
        int modeCount = 2;
        PrepareChromaPredictors();
        for(mode = 0; mode < modeCount; mode++)
        {
            BlockMatcher matcher = new BlockMatcher();
            matcher.Evaluate(GetPredictionBuffer( ).AsSpan(16), GetResidualBuffer( ).AsSpan(PredictionUtil.ChromaOffsets[mode]), 16, 24);
            score = matcher.GetScore();
            if(score > bestScore)
            {
                bestScore = score;
            }

            if(mode == 0 || score < lowestScore)
            {
                lowestScore = score;
                lowestMode = mode;
            }
        }

        SetChromaMode(lowestMode);
        return bestScore;
    }

    /// <summary>
    /// Writes the one mode into all sixteen 4x4 mode bytes of the current macroblock, one row of
    /// four per predictionStride step.
    /// </summary>
    public void FillIntra16x16(int mode)
    {
        Span<byte> target = GetReconPlane( ).AsSpan(planeOffset);
        for(int row = 0; row < 4; row++)
        {
            target.Slice(0, 4).Fill((byte)mode);
            target = target.Slice(predictionStride);
        }

        GetCurrentMacroblock( ).SetPartition(IntraPartition.I16X16);
    }

    /// <summary>
    /// modes is indexed by block number, so each row of four copies straight into one row of the
    /// mode plane.
    /// </summary>
    public void FillIntra4x4(byte[] modes)
    {
        int source = 0;
        int target = planeOffset;
        for(int rows = 4; rows > 0; rows--)
        {
            modes.AsSpan(source, 4).CopyTo(GetReconPlane().AsSpan(target));
            target += predictionStride;
            source += 4;
        }

        GetCurrentMacroblock( ).SetPartition(IntraPartition.I4X4);
    }

    /// <summary>
    /// Sums coefficient cost for the whole-block coefficients and then the 16 luma blocks. Each
    /// block's context is its top flag plus its left flag, so it ranges from 0 to 2.
    /// </summary>
    public int EncodeLuma16x16(RangeCoderState state, BitModel model, CoefficientWriter writer)
    {
        int cost = 0;
        UnpackCoefficientFlags();
        writer.Initialize( (byte)0,  1, model);
        writer.SetCoefficients(state.GetCodes());
        cost += writer.GetCost(GetHorizontalSums()[8] + GetVerticalSums()[8]);
        writer.Initialize( (byte)1,  0, model);
        for(int y = 0; y < 4; y++)
        {
            for(int x = 0; x < 4; x++)
            {
                int context = GetHorizontalSums()[x] + GetVerticalSums()[y];
                // Each block owns 16 coefficients. The block at x = 1, y = 2 starts at (1 + 8)*16
                // = 144.
                writer.SetCoefficients(state.GetLookup().AsSpan((x + y*4)*16, 16));
                cost += writer.GetCost(context);
                int[] top = GetHorizontalSums();
                int topIndex = x;
                int[] left = GetVerticalSums();
                int leftIndex = y;
                bool nonZero = writer.GetLast( ) >= 0;
                int flag = nonZero ? 1 : 0;
                // Overwriting both flags after each block makes them the context for the block to
                // the right (left entry) and the block below (top entry).
                left[leftIndex] = nonZero ? 1 : 0;
                top[topIndex] = flag;
            }
        }

        return cost;
    }

    /// <summary>
    /// Finds the modes of the left and top neighbours of the current 4x4 block and returns the
    /// probability row for that pair. Blocks on the macroblock's left column or top row read the
    /// neighbour's bytes from the mode plane. Inner blocks read from modes, so block 5 uses
    /// modes[4] and modes[1].
    /// </summary>
    public short[] LookupPrediction(byte[] modes)
    {
        int stride = predictionStride;
        int offset = planeOffset;
        int column = GetBlockIndex( ) & 3;
        int row = GetBlockIndex( ) >> 2;
        int left = column == 0 ? GetReconPlane( )[offset + row*stride - 1] : modes[GetBlockIndex( ) - 1];
        int top = row == 0 ? GetReconPlane( )[offset - stride + column] : modes[GetBlockIndex( ) - 4];
        return EncodingTables.ModeProbabilities[top, left];
    }

    /// <summary>
    /// Costs a single 4x4 block with its top-plus-left context. Unlike the loops below, it does not
    /// update the flags.
    /// </summary>
    public int EncodeResidualBlock(Span<short> coefficients, BitModel model, CoefficientWriter writer)
    {
        int column = GetBlockIndex( ) & 3;
        int row = GetBlockIndex( ) >> 2;
        writer.Initialize( (byte)0,  3, model);
        int context = GetHorizontalSums()[column] + GetVerticalSums()[row];
        writer.SetCoefficients(coefficients);
        return writer.GetCost(context);
    }

    /// <summary>
    /// Costs the four U blocks (channel 0) and then the four V blocks (channel 2). Their context
    /// entries are 4–5 for U and 6–7 for V.
    /// </summary>
    public int EncodeChroma(RangeCoderState state, BitModel model, CoefficientWriter writer)
    {
        int cost = 0;
        UnpackCoefficientFlags( );
        writer.Initialize( (byte)0,  2, model);
        for(int channel = 0; channel <= 2; channel += 2)
        {
            for(int y = 0; y < 2; y++)
            {
                for(int x = 0; x < 2; x++)
                {
                    int context = GetHorizontalSums( )[4 + channel + x] + GetVerticalSums( )[4 + channel + y];
                    // U uses coefficient blocks 0–3 and V uses blocks 4–7. V at x = 1, y = 1
                    // starts at (4 + 1 + 2)*16 = 112.
                    writer.SetCoefficients(state.GetProbabilities().AsSpan((channel*2 + x + y*2)*16, 16));
                    cost += writer.GetCost(context);
                    int[] top = GetHorizontalSums();
                    int topIndex = 4 + channel + x;
                    int[] left = GetVerticalSums();
                    int leftIndex = 4 + channel + y;
                    bool nonZero = writer.GetLast( ) >= 0;
                    int flag = nonZero ? 1 : 0;
                    left[leftIndex] = nonZero ? 1 : 0;
                    top[topIndex] = flag;
                }
            }
        }

        return cost;
    }

    public void SetChromaMode(int mode)
    {
        GetCurrentMacroblock( ).SetChromaMode(mode);
    }

    public void SetTransform8x8(bool enabled)
    {
        GetCurrentMacroblock( ).SetTransform8x8(enabled);
    }

    public void SetQuantizer(int quantizer)
    {
        GetCurrentMacroblock( ).SetQuantizer(quantizer);
    }

    /// <summary>
    /// For each component it splits the third weight into three quarters, kept in the cache, and
    /// the remainder, written to the per-column table. Weight 10 gives 30 &gt;&gt; 2 = 7 and a
    /// remainder of 3. The shift rounds toward negative infinity, so -10 gives -8 and a remainder
    /// of -2.
    /// </summary>
    public void StoreMotionVectors(RangeCoderState state)
    {
        for(int component = 0; component <= 1; component++)
        {
            Span<sbyte> table = GetMotionVectorTable().AsSpan(GetMbX( ) * 4 + component, 2);
            Span<sbyte> cache = GetMotionVectorCache().AsSpan(component, 2);
            cache[0] = (sbyte)state.GetWeights() [component, 0];
            cache[1] = (sbyte)(3*state.GetWeights() [component, 2] >> 2);
            table[0] = (sbyte)state.GetWeights() [component, 1];
            table[1] = (sbyte)(state.GetWeights() [component, 2] - cache[1]);
        }
    }

    public bool HasNoRemainingBlocks()
    {
        return GetRemainingBlocks() <= 0;
    }

    /// <summary>
    /// Moves to the next macroblock and returns whether any remain. After the last column, ResetRow
    /// starts the next row and re-initialises all offsets and the left edges. For mbWidth 3,
    /// advancing from mbX = 2 gives 3 and moves to mbX = 0 on the next row.
    /// </summary>
    public bool AdvanceMacroblock()
    {
        int value = GetMbX() + 1;
        SetMbX(value);
        if(value == mbWidth)
        {
            value = GetMbY() + 1;
            SetMbY(value);
            ResetRow(value);
        }
        else
        {
            mbIndex++;
            flagsIndex++;
            // Four mode bytes and 16 edge bytes per macroblock.
            planeOffset += 4;
            lumaTopOffset += 16;
            chromaTopOffset += 16;
        }

        value = GetRemainingBlocks() - 1;
        SetRemainingBlocks(value);
        return value > 0;
    }

    /// <summary>
    /// Keeps the reconstructed front buffer's right column as the next macroblock's left edge and
    /// its bottom row as the top edge for the row below. The corners are read from the top line
    /// before that line is overwritten. Reversing the two steps would take the corner from this
    /// macroblock's own bottom row.
    /// </summary>
    public void SaveEdges()
    {
        int x = GetMbX();
        int row;
        int line;
        int y = GetMbY();
        Span<byte> source;
        Span<byte> luma = GetFrontBuffer().AsSpan();
        Span<byte> chroma = GetFrontBuffer().AsSpan(16);
        if(x < mbWidth - 1)
        {
            for(line = 0; line < 16; line++)
            {
                GetLeftLumaEdge()[line + 1] = luma[15 + line*32];
            }

            for(row = 0; row < 8; row++)
            {
                // Column 7 of the U block and of the V block, which sit 16 and 24 bytes into each
                // buffer row.
                GetLeftChromaEdge()[row + 1] = chroma[7 + row*32];
                GetLeftChromaEdge()[row + 16 + 1] = chroma[15 + row*32];
            }

            GetLeftLumaEdge()[0] = GetLumaPlane()[lumaTopOffset + 15];
            GetLeftChromaEdge()[0] = GetChromaPlane()[chromaTopOffset + 7];
            GetLeftChromaEdge()[16] = GetChromaPlane()[chromaTopOffset + 8 + 7];
        }

        if(y < mbHeight - 1)
        {
            // Offset 480 is row 15 of the 32-stride luma, and 224 is chroma row 7, covering U and
            // V together.
            source = luma.Slice(480, 16);
            source.CopyTo(GetLumaPlane().AsSpan(lumaTopOffset));
            source = chroma.Slice(224, 16);
            source.CopyTo(GetChromaPlane().AsSpan(chromaTopOffset));
        }
    }

    /// <summary>
    /// Writes the finished block into the edge ring so the next blocks see it, then advances to the
    /// next block. Returns false after block 15, leaving the cursor unchanged.
    /// </summary>
    public bool AdvanceIntra4x4Mode(Span<byte> source)
    {
        int index;
        int cursor;
        int next;
        Span<byte> block = source.Slice(EncodingTables.BlockOffsets[GetBlockIndex()]);
        Span<byte> modes = GetPredictionModes();
        cursor = GetModeCursor();
        index = 0;
        for(; index <= 3; index++)
        {
            // The bottom row (offset 96 = row 3) becomes the top of the block below, whose top
            // samples start 4 places lower.
            modes[cursor - 4 + index] = block[index + 96];
        }

        if((GetBlockIndex() & 3) != 3)
        {
            index = 0;
            for(; index <= 2; index++)
            {
                // Rows 2, 1 and 0 of column 3 fill the next block's left samples above the
                // bottom-row sample at cursor - 1.
                modes[cursor + index] = block[3 + (2 - index)*32];
            }
        }
        else
        {
            index = 0;
            for(; index <= 3; index++)
            {
                // The rightmost block has no right neighbour inside the macroblock. Shifting the
                // four samples after its top row down by four lets the rightmost block of the next
                // row reuse the macroblock's top-right samples.
                modes[cursor + index] = modes[cursor + index + 4];
            }
        }

        next = GetBlockIndex() + 1;
        SetBlockIndex(next);
        if(GetBlockIndex() == 16)
        {
            return false;
        }

        SetModeCursor(topLeftOffsets[GetBlockIndex()]);
        return true;
    }

    /// <summary>
    /// A 16x16 macroblock clears its whole context word and the left whole-block flag. Otherwise
    /// only bit 24 (1 &lt;&lt; 24, where PackCoefficientFlags stores top[8]) is kept.
    /// </summary>
    public void ClearMacroblockFlags()
    {
        if(GetCurrentMacroblock( ).GetPartition() == IntraPartition.I16X16)
        {
            GetCoefficientFlags()[flagsIndex] = 0;
            GetVerticalSums()[8] = 0;
            return;
        }

        GetCoefficientFlags()[flagsIndex] &= 16777216 ;
    }

    public void PrepareLumaPredictors()
    {
        // An unavailable edge is passed as an empty span.
        Span<byte> left = GetMbX() != 0 ? GetLeftLumaEdge().AsSpan() : null;
        Span<byte> top = GetMbY() != 0 ? GetLumaPlane().AsSpan(lumaTopOffset) : null;
        PredictionUtil.FillLumaPredictions(GetResidualBuffer().AsSpan(), left, top);
    }

    public void PrepareChromaPredictors()
    {
        Span<byte> left = GetMbX() != 0 ? GetLeftChromaEdge().AsSpan() : null;
        Span<byte> top = GetMbY() != 0 ? GetChromaPlane().AsSpan(chromaTopOffset) : null;
        PredictionUtil.FillChromaPredictions(GetResidualBuffer().AsSpan(), left, top);
    }

    public void ApplyPredictionPattern()
    {
        PredictionUtil.FillIntra4x4Predictions(GetResidualBuffer().AsSpan(), GetPredictionModes().AsSpan(), GetModeCursor(), GetScratchBuffer().AsSpan(0, 4));
    }

    /// <summary>
    /// Exchanges the two arrays, so SaveEdges, which reads the front buffer, sees whatever was
    /// written to the back buffer before the swap.
    /// </summary>
    public void SwapBuffers()
    {
        byte[] previous = GetFrontBuffer();
        SetFrontBuffer(GetBackBuffer());
        SetBackBuffer(previous);
    }

    public void UnpackCoefficientFlags()
    {
        Span<uint> flags = GetCoefficientFlags().AsSpan();
        // The previous column's word gives the left context. The current column's word still holds
        // what the row above stored there, which gives the top context.
        uint leftFlags = flags[flagsIndex - 1];
        uint topFlags = flags[flagsIndex];
        Span<int> topSums = GetHorizontalSums();
        Span<int> leftSums = GetVerticalSums();
        topSums[0] = GetBit(topFlags, 12);
        topSums[1] = GetBit(topFlags, 13);
        topSums[2] = GetBit(topFlags, 14);
        topSums[3] = GetBit(topFlags, 15);
        topSums[4] = GetBit(topFlags, 18);
        topSums[5] = GetBit(topFlags, 19);
        topSums[6] = GetBit(topFlags, 22);
        topSums[7] = GetBit(topFlags, 23);
        topSums[8] = GetBit(topFlags, 24);
        leftSums[0] = GetBit(leftFlags, 3);
        leftSums[1] = GetBit(leftFlags, 7);
        leftSums[2] = GetBit(leftFlags, 11);
        leftSums[3] = GetBit(leftFlags, 15);
        leftSums[4] = GetBit(leftFlags, 17);
        leftSums[5] = GetBit(leftFlags, 19);
        leftSums[6] = GetBit(leftFlags, 21);
        leftSums[7] = GetBit(leftFlags, 23);
    }

    /// <summary>
    /// Packs the flags left by the encode loops into the current column's word. left[3], left[5]
    /// and left[7] share bits 15, 19 and 23 with top[3], top[5] and top[7], which those loops leave
    /// holding the same bottom-right block's flag.
    /// </summary>
    public void PackCoefficientFlags()
    {
        uint flags = 0;
        int[] top = GetHorizontalSums();
        int[] left = GetVerticalSums();
        flags |= (uint)(top[0] << 12 | top[1] << 13);
        flags |= (uint)(top[2] << 14 | top[3] << 15);
        flags |= (uint)(top[4] << 18 | top[5] << 19);
        flags |= (uint)(top[6] << 22 | top[7] << 23);
        flags |= (uint)(top[8] << 24);
        flags |= (uint)(left[0] << 3 | left[1] << 7);
        flags |= (uint)(left[2] << 11 );
        flags |= (uint)(left[4] << 17 | left[6] << 21);
        GetCoefficientFlags()[flagsIndex] = flags;
    }

    /// <summary>
    /// Copies a width-by-height block into a 32-stride target and pads it to size by repeating the
    /// last column and then the last row. Width and height must each be at least 1.
    /// </summary>
    private void CopyBlock(Span<byte> source, int stride, Span<byte> target, int width, int height, int size)
    {
        int targetOffset = 0;
        int sourceOffset = 0;
        int row;
        for(row = 0; row < height; row++)
        {
            source.Slice(sourceOffset, width).CopyTo(target.Slice(targetOffset));
            if(width < size)
            {
                target.Slice(targetOffset + width, size - width).Fill(target[targetOffset + width - 1]);
            }

            targetOffset += 32;
            sourceOffset += stride;
        }

        int padRow;
        for(padRow = height; padRow < size; padRow++)
        {
            target.Slice(targetOffset - 32, size).CopyTo(target.Slice(targetOffset));
            targetOffset += 32;
        }
    }

    /// <summary>
    /// Copies count samples, step apart, then repeats the last one up to size. A step of 1 reads a
    /// row and a stride reads a column.
    /// </summary>
    private void CopyLine(Span<byte> source, int step, Span<byte> target, int count, int size)
    {
        int index;
        int sourceOffset = 0;
        index = 0;
        for(; index < count; index++)
        {
            target[index] = source[sourceOffset];
            sourceOffset += step;
        }

        for(; index < size; index++)
        {
            target[index] = target[count - 1];
        }
    }

    private void ResetState()
    {
        ResetRow(0);
        SetMacroblockCount(mbWidth*mbHeight);
        InitializeTopEdges();
        Array.Clear(GetCostTable(), 0, GetCostTable().Length);
    }

    private void ResetRow(int row)
    {
        SetMbX(0);
        SetMbY(row);
        mbIndex = row*mbWidth;
        flagsIndex = 1;
        lumaTopOffset = 0;
        chromaTopOffset = 0;
        // Skips the top border row of the mode plane, then four mode rows for each macroblock row.
        planeOffset = predictionStride + row*4*predictionStride;
        InitializeLeftEdges();
    }

    private void InitializeLeftEdges()
    {
        byte corner;
        Span<byte> edge;
        Span<byte> luma = GetLeftLumaEdge().AsSpan();
        Span<byte> u = GetLeftChromaEdge().AsSpan(0, 16);
        Span<byte> v = GetLeftChromaEdge().AsSpan(16, 16);
        // Corner is 127 on the first row and 129 below it, and all left samples are 129.
        corner = GetMbY( ) > 0 ? (byte)129 : (byte)127;
        luma[0] = corner;
        u[0] = corner;
        v[0] = corner;
        edge = luma.Slice(1, 16);
        edge.Fill(129);
        edge = u.Slice(1, 8);
        edge.Fill(129);
        edge = v.Slice(1, 8);
        edge.Fill(129);
        GetVerticalSums()[8] = 0;
        GetMotionVectorCache().AsSpan().Clear();
    }

    private void InitializeTopEdges()
    {
        // The top luma line gets 127 across the full picture width and the whole chroma line gets
        // 127, so the first row predicts from constants.
        int lumaWidth = mbWidth*16;
        GetLumaPlane().AsSpan(0, lumaWidth).Fill(127);
        GetChromaPlane().AsSpan().Fill(127);
        GetCoefficientFlags().AsSpan().Clear();
        int width = 4*mbWidth + 1;
        int height = 4*mbHeight + 1;
        int size = width*height;
        GetReconPlane().AsSpan(size + predictionStride, mbWidth).Clear();
        GetMotionVectorTable().AsSpan().Clear();
    }

    private int GetBit(uint flags, int bit)
    {
        return (flags &(1 << bit)) != 0 ? 1 : 0;
    }

    private void SetMacroblockCount(int count)
    {
        SetRemainingBlocks(count);
    }
}
internal static class AlgorithmHelper
{
    /// <summary>
    /// Takes the key algorithm OID from the signer certificate's public key when a certificate is
    /// present, otherwise from the key's type. It then asks OidResolver for the signature OID
    /// matching that key algorithm, the hash and the options, and builds the identifier from the
    /// three.
    /// </summary>
    public static AlgorithmIdentifier CreateSignatureAlgorithm(SignerProvider provider, AsymmetricKeyParameter key, string hashAlgorithm, object options)
    {
        X509Certificate value = provider.KeyPair.Value;
        string text = (value != null ? GetAlgorithm(value.CertificateStructure.SubjectPublicKeyInfo).Algorithm.Id : null) ?? GetKeyAlgorithmOid(key);
        string signatureOid = OidResolver.GetSignatureOid(text, BinaryText.ContentTypes.GetOid(hashAlgorithm), options);
        return CreateAlgorithmIdentifier(text, hashAlgorithm, signatureOid);
    }

    /// <summary>
    /// Maps the BouncyCastle parameter type to a key algorithm string. RsaKeyParameters matches
    /// both public and private RSA keys. Any other type yields null.
    /// </summary>
    private static string GetKeyAlgorithmOid(AsymmetricKeyParameter key)
    {
        if(key is RsaKeyParameters)
        {
            return ResourceStrings.ResolveString(1898331329);
        }

        if(key is DsaPublicKeyParameters)
        {
            return ResourceStrings.ResolveString(1898331422);
        }

        if(key is ECPublicKeyParameters)
        {
            return ResourceStrings.ResolveString(1898331448);
        }

        return null;
    }

    /// <summary>
    /// The two non-RSA key algorithms get an identifier with no parameters. RSA gets either PSS
    /// parameters or an explicit DER NULL. An unrecognised key algorithm returns null.
    /// </summary>
    public static AlgorithmIdentifier CreateAlgorithmIdentifier(string keyAlgorithm, string hashAlgorithm, string signatureOid)
    {
        if(keyAlgorithm == ResourceStrings.ResolveString(1898331422) || keyAlgorithm == ResourceStrings.ResolveString(1898331448))
        {
            return new AlgorithmIdentifier(new DerObjectIdentifier(signatureOid));
        }

        if(keyAlgorithm == ResourceStrings.ResolveString(1898331329))
        {
            if(signatureOid == ResourceStrings.ResolveString(1898329467))
            {
                return new AlgorithmIdentifier(new DerObjectIdentifier(signatureOid), CreatePssParameters(BinaryText.ContentTypes.GetOid(hashAlgorithm), BinaryText.GetSize(hashAlgorithm)));
            }

            return new AlgorithmIdentifier(new DerObjectIdentifier(signatureOid), DerNull.Instance);
        }

        return null;
    }

    /// <summary>
    /// Builds RSASSA-PSS parameters with the same hash for the digest and for MGF1, the given salt
    /// length and trailer field 1.
    /// </summary>
    private static RsassaPssParameters CreatePssParameters(string hashOid, int saltLength)
    {
        AlgorithmIdentifier value = new AlgorithmIdentifier(new DerObjectIdentifier(hashOid), DerNull.Instance);
        return new RsassaPssParameters(value, new AlgorithmIdentifier(PkcsObjectIdentifiers.IdMgf1, value), new DerInteger(saltLength), new DerInteger(1));
    }

    /// <summary>
    /// For the PSS OID the name is built from the hash name in its parameters, which must already
    /// be RsassaPssParameters or the cast throws. Other OIDs take their name from the table. When
    /// that name ends with a given suffix, everything from the last occurrence of a marker onward
    /// is replaced.
    /// </summary>
    public static string GetSignatureAlgorithmName(AlgorithmIdentifier algorithm)
    {
        if(algorithm.Algorithm.Id == ResourceStrings.ResolveString(1898329467))
        {
            return BinaryText.ContentTypes.GetName(((RsassaPssParameters)algorithm.Parameters).HashAlgorithm.Algorithm.Id) + ResourceStrings.ResolveString(1898329503);
        }

        string text = OidResolver.SignatureNames.GetName(algorithm.Algorithm.Id);
        if(text.EndsWith(ResourceStrings.ResolveString(1898329476), StringComparison.Ordinal))
        {
            text = text.Substring(0, text.LastIndexOf(ResourceStrings.ResolveString(1898329524), StringComparison.Ordinal)) + ResourceStrings.ResolveString(1898329519);
        }

        return text;
    }

    public static AlgorithmIdentifier GetAlgorithm(this SubjectPublicKeyInfo info)
    {
        return info.Algorithm;
    }

    /// <summary>
    /// Unwraps the tagged object's base object and casts it, which throws InvalidCastException if
    /// it is not a sequence.
    /// </summary>
    public static Asn1Sequence GetSequence(this Asn1TaggedObject tagged)
    {
        return (Asn1Sequence)tagged.GetBaseObject().ToAsn1Object();
    }
}
