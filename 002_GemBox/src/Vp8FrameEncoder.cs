/*
 * Encodes an intra frame over a grid of mbWidth by mbHeight macroblocks, using pooled pixel
 * buffers, per-segment LevelMeter values, macroblock records and a BitModel. AnalyzeMacroblocks
 * scores each macroblock into a 256-bin histogram; AssignSegments clusters such a histogram into
 * at most four segments, and SetSegmentAlphas turns the cluster centers into per-segment values.
 * PrepareFrame derives each segment's quantizer and filter strength from those values and the
 * quality, sets the segment-tree probabilities and rebuilds the bit model. RunPasses repeats ljj
 * passes under a macroblock budget, while DecideModes and RecordTokens choose modes and write
 * tokens for each macroblock.
 */
using System;
using System.Buffers;

internal sealed partial class Vp8FrameEncoder : IDisposable
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly MemoryPoolBase memoryPool;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ImageCache imageCache;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int analysisMode;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly JpegLevel level;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int passCount;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int filterStrength;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int spatialStrength;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private PartitionState partitionState;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly EncodeOptimization optimization;

    /// <summary>
    /// Handed to ModeEncoder.awah in DecideModes; RunPasses halves it when a pass result is too
    /// large, and a value of 0 makes the current pass the last.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int partitionLimit;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int tokenCount;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int sharpnessBase;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool enabled;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int baseQuantizer;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly BitModel bitstreamWriter;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private BufferCursor segmentHeader;

    /// <summary>
    /// Four values per segment: the first from SetSegmentAlphas (bounds -127 and 127), the second
    /// (bounds 0 and 255), the third the quantizer from SetupQuantizers and the fourth the filter
    /// strength from SetupFilterStrengths. SetupFilterStrengths reads entries 0 to 3 whatever the
    /// segment count.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LevelMeter[] segments;

    /// <summary>
    /// Indexed from 0 to mbWidth*mbHeight-1 by the segment loops in this class.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly MacroblockInfo[] macroblocks;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ProbabilityTable probabilityTable;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int partitionCount;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int pixelCount;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int alignedWidth;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int stride;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int mbWidth;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int mbHeight;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int filterLevel;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int filterType;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int lumaDelta;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int sharpness;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int hue;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IMemoryOwner<byte> lumaOwner;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IMemoryOwner<byte> chromaOwner;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IMemoryOwner<byte> extraOwner;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] lumaBuffer;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] chromaBuffer;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint[] scoreBuffer;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] borderBuffer;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly sbyte[] signedResidual;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int refineLevel;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static ReadOnlySpan<byte> FilterStrengths => new byte[]{50, 24, 16, 9, 7, 5, 3, 2};

    public int GetBaseQuantizer() => baseQuantizer;

    public void SetBaseQuantizer(int value) => baseQuantizer = value;

    public BitModel GetBitstreamWriter() => bitstreamWriter;

    public BufferCursor GetSegmentHeader() => segmentHeader;

    private void SetSegmentHeader(BufferCursor value) => segmentHeader = value;

    public LevelMeter[] GetSegments() => segments;

    public MacroblockInfo[] GetMacroblocks() => macroblocks;

    public ProbabilityTable GetProbabilityTable() => probabilityTable;

    public int GetPartitionCount() => partitionCount;

    public void SetPartitionCount(int value) => partitionCount = value;

    public int GetPixelCount() => pixelCount;

    public int GetAlignedWidth() => alignedWidth;

    public int GetStride() => stride;

    public int GetMbWidth() => mbWidth;

    public int GetMbHeight() => mbHeight;

    public int GetFilterLevel() => filterLevel;

    private void SetFilterLevel(int value) => filterLevel = value;

    public int GetFilterType() => filterType;

    private void SetFilterType(int value) => filterType = value;

    public int GetLumaDelta() => lumaDelta;

    private void SetLumaDelta(int value) => lumaDelta = value;

    public int GetSharpness() => sharpness;

    private void SetSharpness(int value) => sharpness = value;

    public int GetHue() => hue;

    private void SetHue(int value) => hue = value;

    private IMemoryOwner<byte> GetLumaOwner() => lumaOwner;

    private IMemoryOwner<byte> GetChromaOwner() => chromaOwner;

    private IMemoryOwner<byte> GetExtraOwner() => extraOwner;

    public byte[] GetLumaBuffer() => lumaBuffer;

    public byte[] GetChromaBuffer() => chromaBuffer;

    public uint[] GetScoreBuffer() => scoreBuffer;

    public byte[] GetBorderBuffer() => borderBuffer;

    public sbyte[] GetSignedResidual() => signedResidual;

    private int GetRefineLevel() => refineLevel;

    /// <summary>
    /// Disposes the three owners in luma, chroma, extra order; the array fields are not touched
    /// here.
    /// </summary>
    public void Dispose()
    {
        GetLumaOwner().Dispose();
        GetChromaOwner().Dispose();
        GetExtraOwner().Dispose();
    }

    /// <summary>
    /// Runs up to passCount ljj passes over the given rectangle with a macroblock budget, then
    /// finalizes the bit model. If ljj returns 0 the method ends at once and skips ComputeCost,
    /// UpdateStates and Rebuild.
    /// </summary>
    private void RunPasses(int left, int top, int right, int bottom)
    {
        int budget;
        int remainingPasses;
        ValueAnimator animator;
        bool hasTarget;
        int targetSize = 0;
        float targetPsnr = 0.0f;
        hasTarget = targetSize > 0 || targetPsnr > 0.0f;
        bool fastMode = (level == JpegLevel.Level0 || level == JpegLevel.Level3) && !hasTarget;
        remainingPasses = passCount;
        long result;

        // Level3 and above use full optimization on every pass, and lower levels use none.
        EncodeOptimization passOptimization = (level >= JpegLevel.Level3 || hasTarget) ? EncodeOptimization.Full : EncodeOptimization.None;

        budget = GetMbWidth() * GetMbHeight();
        animator = new ValueAnimator(targetSize, targetPsnr, 0, 100, analysisMode);
        GetBitstreamWriter().ResetStates();
        // Fast levels shrink the budget: a 40 by 30 grid (1200 macroblocks) gives 600 at Level3
        // and 300 at Level0, while grids of 200 or fewer get a flat 100 or 50.
        if (fastMode)
        {
            if (level == JpegLevel.Level3)
            {
                budget = (budget > 200) ? (budget >> 1) : 100;
            }
            else
            {
                budget = (budget > 200) ? (budget >> 2) : 50;
            }
        }

        while (remainingPasses-- > 0)
        {
            // Decided before the pass runs, so a pass is final if it starts with partitionLimit 0,
            // has no passes left after it, or begins with an animator step within 0.4.
            bool isLastPass = global::System.MathF.Abs(animator.GetStep()) <= 0.4f || remainingPasses == 0 || partitionLimit == 0;
            result = ljj(left, top, right, bottom, passOptimization, budget, animator);
            if (result == 0)
            {
                return;
            }

            // A result above 0x3FC00000 while partitionLimit is still positive makes the pass run
            // again with the limit halved, for example from 8 to 4; the ++ cancels the loop's
            // decrement so the retry costs no pass.
            if (partitionLimit > 0 && result > 0x3FC00000)
            {
                ++remainingPasses;
                partitionLimit >>= 1;
            }
            else
            {
                if (isLastPass)
                {
                    break;
                }

                if (hasTarget)
                {
                    animator.Advance();
                    if (global::System.MathF.Abs(animator.GetStep()) <= 0.4f)
                    {
                        break;
                    }
                }
            }
        }

        // Cost statistics are recomputed and the states updated before the final Rebuild; this
        // always happens when there is no size or PSNR target.
        if (!hasTarget || !animator.IsTimed())
        {
            GetBitstreamWriter().ComputeCost(GetMbWidth(), GetMbHeight());
            GetBitstreamWriter().UpdateStates();
        }

        GetBitstreamWriter().Rebuild();
    }

    /// <summary>
    /// Quantizers and filter strengths come from the segment values stored by SetSegmentAlphas,
    /// segment probabilities then go into the bit model's tail array, and ResetBitModel rebuilds
    /// the model and clears the pending count last.
    /// </summary>
    private void PrepareFrame(float quality)
    {
        SetupQuantizers(quality);
        UpdateSegmentProbabilities();
        ResetBitModel();
    }

    /// <summary>
    /// Zeroes the first 4*mbWidth bytes of the border buffer, then 4*mbHeight bytes one stride
    /// apart from offset stride-1, then the 4 bytes just before offset total+stride, and sets
    /// scoreBuffer[0] to 0. With mbWidth 2, mbHeight 1 and stride 10 that is bytes 0-7, bytes 9,
    /// 19, 29 and 39, and bytes 51-54, since total is 9*5 = 45.
    /// </summary>
    private void ClearBorders()
    {
        int column;
        int row;
        int height;
        int total;
        Span<byte> topRow = GetBorderBuffer().AsSpan();
        Span<byte> leftColumn = GetBorderBuffer().AsSpan(GetStride() - 1);
        for (column = 0; column < 4 * GetMbWidth(); column++)
        {
            topRow[column] = 0;
        }

        for (row = 0; row < 4 * GetMbHeight(); row++)
        {
            leftColumn[row * GetStride()] = 0;
        }

        int width = 4 * GetMbWidth() + 1;
        height = 4 * GetMbHeight() + 1;
        total = width * height;
        // For this slice the buffer must be at least (4*mbWidth+1)*(4*mbHeight+1)+stride bytes
        // long.
        GetBorderBuffer().AsSpan(total + GetStride() - 4, 4).Clear();
        GetScoreBuffer()[0] = 0u;
    }

    /// <summary>
    /// Clusters the 256-bin histogram into min(segment count, 4) groups with a one-dimensional
    /// k-means of at most six rounds. It then gives every macroblock its group index and center,
    /// and passes the centers to SetSegmentAlphas. The histogram is expected to hold at least one
    /// count, because the final average divides by the total count.
    /// </summary>
    private void AssignSegments(int[] histogram)
    {
        int segmentCount = ((GetSegmentHeader().GetSize() < 4) ? GetSegmentHeader().GetSize() : 4);
        int[] centers = new int[4];
        int weightedAverage = 0;
        int minValue;
        int i;
        int[] assignments = new int[256];
        int[] counts = new int[4];
        int[] sums = new int[4];
        // minValue and maxValue become the first and last non-empty bins, and only that span is
        // clustered.
        for (i = 0; i <= 255 && histogram[i] == 0; i++)
        {
        }

        minValue = i;
        for (i = 255; i > minValue && histogram[i] == 0; i--)
        {
        }

        int maxValue = i;
        int range = maxValue - minValue;
        i = 0;
        // Initial centers sit at odd multiples of range/(2*segmentCount) above minValue: minValue
        // 40 and maxValue 200 with four segments give 60, 100, 140 and 180.
        for (int n = 1; i < segmentCount; i++)
        {
            centers[i] = minValue + n * range / (2 * segmentCount);
            n += 2;
        }

        for (int iteration = 0; iteration < 6; iteration++)
        {
            i = 0;
            while (i < segmentCount)
            {
                counts[i] = 0;
                sums[i] = 0;
                i++;
            }

            i = 0;
            for (int value = minValue; value <= maxValue; value++)
            {
                if (histogram[value] == 0)
                {
                    continue;
                }

                // Bins are visited in ascending order, so the index only moves forward and each
                // bin is compared with the current and next centers only; a tie keeps the lower
                // index.
                while (i + 1 < segmentCount && global::System.Math.Abs(value - centers[i + 1]) < global::System.Math.Abs(value - centers[i]))
                {
                    i++;
                }

                assignments[value] = i;
                sums[i] += value * histogram[value];
                counts[i] += histogram[value];
            }

            int displacement = 0;
            weightedAverage = 0;
            int totalCount = 0;
            i = 0;
            while (i < segmentCount)
            {
                if (counts[i] != 0)
                {
                    // Rounded mean of the cluster's bins: sum 1000 over 7 counts gives (1000+3)/7
                    // = 143. An empty cluster keeps its old center and adds nothing to
                    // displacement or the average.
                    int center = (sums[i] + counts[i] / 2) / counts[i];
                    displacement += global::System.Math.Abs(centers[i] - center);
                    centers[i] = center;
                    weightedAverage += center * counts[i];
                    totalCount += counts[i];
                }

                i++;
            }

            // Count-weighted, rounded mean of the new centers, used as the mid point in
            // SetSegmentAlphas.
            weightedAverage = (weightedAverage + totalCount / 2) / totalCount;
            // Stops when the centers moved less than 5 in total; assignments keeps the mapping
            // built in the last round.
            if (displacement < 5)
            {
                break;
            }
        }

        i = 0;
        // Each macroblock's anpy() value indexes assignments, so it must lie between 0 and 255;
        // bins outside the clustered span map to group 0.
        while (i < GetMbWidth() * GetMbHeight())
        {
            MacroblockInfo macroblock = GetMacroblocks()[i];
            int alpha = macroblock.anpy();
            macroblock.anpx(assignments[alpha]);
            macroblock.anpz(centers[assignments[alpha]]);
            i++;
        }

        SetSegmentAlphas(centers, weightedAverage);
    }

    /// <summary>
    /// Maps each center to two per-segment values measured against the spread of the centers: the
    /// first from its distance to mid, the second from its distance to the smallest center, each
    /// scaled by 255 and passed through vtp with the bounds shown.
    /// </summary>
    private void SetSegmentAlphas(int[] centers, int mid)
    {
        int q;
        int n = GetSegmentHeader().GetSize();
        LevelMeter[] meters = GetSegments();
        int minCenter = centers[0];
        int maxCenter = centers[0];
        // With a single segment, min and max both stay at centers[0].
        if (n > 1)
        {
            for (q = 0; q < n; q++)
            {
                if (minCenter > centers[q])
                {
                    minCenter = centers[q];
                }

                if (maxCenter < centers[q])
                {
                    maxCenter = centers[q];
                }
            }
        }

        // Equal extremes would divide by zero, so the spread is forced to 1.
        if (maxCenter == minCenter)
        {
            maxCenter = minCenter + 1;
        }

        q = 0;
        while (q < n)
        {
            // Centers 60, 100, 140 and 180 with mid 120 give a spread of 120: 60 yields -127 and
            // 0, 100 yields -42 and 85, and 180 yields 127 and 255.
            int qStep = 255 * (centers[q] - mid) / (maxCenter - minCenter);
            int alpha = 255 * (centers[q] - minCenter) / (maxCenter - minCenter);
            meters[q].SetFirstValue(AbsDifferenceSums.vtp(qStep, -127, 127));
            meters[q].SetSecondValue(AbsDifferenceSums.vtp(alpha, 0, 255));
            q++;
        }
    }

    /// <summary>
    /// Turns quality on a 0 to 100 scale into a quantizer for each segment, with the segment's
    /// first value bending the curve. It then sets the base quantizer, sharpness, hue and filter
    /// defaults, computes filter strengths and calls lju.
    /// </summary>
    private void SetupQuantizers(float quality)
    {
        int m;
        LevelMeter[] meters;
        int count = GetSegmentHeader().GetSize();
        meters = GetSegments();
        // With spatialStrength 50 the amplitude is 0.9*50/100/128, about 0.0035, so a first value
        // of 127 gives an exponent near 0.55 and -127 gives one near 1.45.
        double amplitude = 0.9 * spatialStrength / 100.0 / 128.0;
        double compression = QualityToCompression(quality / 100.0);
        for (m = 0; m < count; m++)
        {
            double exponent = 1.0 - amplitude * (double)meters[m].GetFirstValue();
            double scaled = global::System.Math.Pow(compression, exponent);
            // At quality 75 the compression is 0.5^(1/3), about 0.794: a first value of 0 gives
            // quantizer 26, 127 gives 15 and -127 gives 36, so higher first values get finer
            // quantizers. Quality 100 yields 0.
            int quantizer = (int)(127.0 * (1.0 - scaled));
            meters[m].SetThirdValue(AbsDifferenceSums.vtp(quantizer, 0, 127));
        }

        // Segment 0's quantizer becomes the frame's base quantizer.
        SetBaseQuantizer(meters[0].GetThirdValue());
        // sharpnessBase 100 and spatialStrength 50 give 36*10/70 = 5 and then 5*50/100 = 2, before
        // vtp with -4 and 6.
        SetSharpness((sharpnessBase - 64) * 10 / 70);
        SetSharpness(GetSharpness() * spatialStrength / 100);
        SetSharpness(AbsDifferenceSums.vtp(GetSharpness(), -4, 6));
        // spatialStrength 50 gives hue -2; filter level, luma delta and filter type are reset to 0
        // on every call.
        SetHue(-4 * spatialStrength / 100);
        SetHue(AbsDifferenceSums.vtp(GetHue(), -15, 15));
        SetFilterLevel(0);
        SetLumaDelta(0);
        SetFilterType(0);
        SetupFilterStrengths();
        lju(meters);
    }

    /// <summary>
    /// Computes a filter strength for each of the four segments from its quantizer, its second
    /// value and filterStrength. It then stores segment 0's strength, a delta flag and a quantizer
    /// delta in the probability table.
    /// </summary>
    private void SetupFilterStrengths()
    {
        int index;
        LevelMeter meter;
        int strength;
        int quantizerDelta = 0;
        int deltaMode = 1;
        int scale = 5 * filterStrength;
        for (index = 0; index < 4; index++)
        {
            meter = GetSegments()[index];
            // The quantizer indexes EncodingTables.apoz and the entry is divided by 4;
            // LookupFilterStrength caps that index at 63.
            int dcLevel = EncodingTables.apoz[AbsDifferenceSums.vtp(meter.GetThirdValue(), 0, 127)] >> 2;
            // Example: table value 20, filterStrength 60 (scale 300) and second value 85 give
            // 6000/341 = 17. Results below 2 become 0 and results above 63 become 63.
            strength = LookupFilterStrength(GetProbabilityTable().adao(), dcLevel) * scale / (256 + meter.GetSecondValue());
            meter.SetFourthValue(strength < 2 ? 0 : strength > 63 ? 63 : strength);
        }

        // deltaMode is fixed at 1 and quantizerDelta at 0, so adar always receives false and adap
        // receives 0.
        GetProbabilityTable().adan(GetSegments()[0].GetFourthValue());
        GetProbabilityTable().adar(deltaMode == 0);
        GetProbabilityTable().adap(quantizerDelta);
    }

    /// <summary>
    /// Counts macroblocks by their anpw() value, which must be 0 to 3. With more than one segment
    /// it builds three tree probabilities, a flag and a cost stored through SetCursor; with one
    /// segment it clears both the flag and the cost.
    /// </summary>
    private void UpdateSegmentProbabilities()
    {
        int[] counts = new int[4];
        for (int i = 0; i < GetMbWidth() * GetMbHeight(); i++)
        {
            MacroblockInfo macroblock = GetMacroblocks()[i];
            counts[macroblock.anpw()]++;
        }

        if (GetSegmentHeader().GetSize() > 1)
        {
            byte[] probabilities = GetBitstreamWriter().GetTail();
            // p0 weighs groups 0-1 against 2-3, p1 weighs group 0 against 1, and p2 weighs group 2
            // against 3. Counts 30, 10, 0, 0 give 255, 191 and 255.
            probabilities[0] = (byte)ComputeProbability(counts[0] + counts[1], counts[2] + counts[3]);
            probabilities[1] = (byte)ComputeProbability(counts[0], counts[1]);
            probabilities[2] = (byte)ComputeProbability(counts[2], counts[3]);
            // All three stay 255 only when every macroblock is in group 0; then ClearSegmentIds
            // sets anpx(0) on every macroblock.
            GetSegmentHeader().SetFlagged((probabilities[0] != byte.MaxValue || probabilities[1] != byte.MaxValue || probabilities[2] != byte.MaxValue) ? true : false);
            if (!GetSegmentHeader().IsFlagged())
            {
                ClearSegmentIds();
            }

            // The cost is each group's count times the MathHelpers2.auov values for the two branch
            // bits that reach it: bit 0 or 1 against p0, then against p1 for groups 0-1 or against
            // p2 for groups 2-3.
            GetSegmentHeader().SetCursor((counts[0] * (MathHelpers2.auov(0, probabilities[0]) + MathHelpers2.auov(0, probabilities[1])) + counts[1] * (MathHelpers2.auov(0, probabilities[0]) + MathHelpers2.auov(1, probabilities[1])) + counts[2] * (MathHelpers2.auov(1, probabilities[0]) + MathHelpers2.auov(0, probabilities[2])) + counts[3] * (MathHelpers2.auov(1, probabilities[0]) + MathHelpers2.auov(1, probabilities[2]))));
        }
        else
        {
            GetSegmentHeader().SetFlagged(false);
            GetSegmentHeader().SetCursor(0);
        }
    }

    private void ClearSegmentIds()
    {
        int i;
        for (i = 0; i < GetMbWidth() * GetMbHeight(); i++)
        {
            GetMacroblocks()[i].anpx(0);
        }
    }

    /// <summary>
    /// Rebuilds the BitModel and zeroes its pending count; PrepareFrame runs this after the segment
    /// probabilities are written.
    /// </summary>
    private void ResetBitModel()
    {
        BitModel bitModel = GetBitstreamWriter();
        bitModel.Rebuild();
        bitModel.SetPendingCount(0);
    }

    /// <summary>
    /// Walks the encoder's macroblocks from the current one until AdvanceMacroblock returns false,
    /// reconstructing each one and scoring it with AnalyzeMacroblock. It returns the sum of the
    /// scores and gives the chroma sum through uvAlphaSum. Nothing runs, and both sums stay 0, when
    /// the encoder reports no remaining blocks.
    /// </summary>
    private int AnalyzeMacroblocks(int mbX, int mbY, IntraMacroblockEncoder encoder, Span<byte> ySrc, Span<byte> uSrc, Span<byte> vSrc, int strideSrc, int stepUv, int[] histogram, out int uvAlphaSum)
    {
        int alphaSum = 0;
        uvAlphaSum = 0;
        if (!encoder.HasNoRemainingBlocks())
        {
            do
            {
                encoder.ReconstructMacroblock(ySrc, uSrc, vSrc, strideSrc, stepUv, mbX, mbY, true);
                alphaSum += AnalyzeMacroblock(encoder, histogram, out var uvAlpha);

                uvAlphaSum = uvAlphaSum + uvAlpha;
            }
            while (encoder.AdvanceMacroblock());
        }

        return alphaSum;
    }

    private int AnalyzeMacroblock(IntraMacroblockEncoder encoder, int[] histogram, out int uvAlpha)
    {
        // The encoder is reset to FillIntra16x16(0), SetTransform8x8(false) and quantizer 0 before
        // any scoring.
        encoder.FillIntra16x16(0);
        encoder.SetTransform8x8(false);
        encoder.SetQuantizer(0);
        int alpha;
        // Level1 and below score with DecideIntraLuma(analysisMode); higher levels use
        // SelectBestIntra16x16, refined by SelectIntra4x4Modes from Level5.
        if (level <= JpegLevel.Level1)
        {
            alpha = encoder.DecideIntraLuma(analysisMode);
        }
        else
        {
            alpha = encoder.SelectBestIntra16x16();
            if (level >= JpegLevel.Level5)
            {
                alpha = encoder.SelectIntra4x4Modes(alpha);
            }
        }

        uvAlpha = encoder.SelectChromaMode();
        // Rounded 3:1 blend of the luma and chroma scores: 100 and 60 give (300+60+2)>>2 = 90,
        // which FinalizeAlpha turns into 165 for the histogram bin.
        alpha = (3 * alpha + uvAlpha + 2) >> 2;
        alpha = FinalizeAlpha(alpha);
        histogram[alpha]++;
        encoder.GetCurrentMacroblock().anpz(alpha);
        return alpha;
    }

    /// <summary>
    /// Resets the model and prepares luma and chroma predictors. It then runs awag, awah (Level2
    /// and up, with partitionLimit) and awai, or, with no optimization, a single awam call. Returns
    /// true when the model's flags are 0, and passes the same value to SetTransform8x8.
    /// </summary>
    private bool DecideModes(IntraMacroblockEncoder encoder, ref RangeCoderState model, EncodeOptimization mode)
    {
        model.Reset();
        encoder.PrepareLumaPredictors();
        encoder.PrepareChromaPredictors();
        if (mode != EncodeOptimization.None)
        {
            ModeEncoder.awag(encoder, ref model, GetSegments(), GetBitstreamWriter());
            if (level >= JpegLevel.Level2)
            {
                ModeEncoder.awah(encoder, ref model, GetSegments(), GetBitstreamWriter(), partitionLimit);
            }

            ModeEncoder.awai(encoder, ref model, GetSegments(), GetBitstreamWriter());
        }
        else
        {
            ModeEncoder.awam(encoder, GetSegments(), model, level >= JpegLevel.Level2, level >= JpegLevel.Level1, GetRefineLevel());
        }

        bool isSkipped = model.GetFlags() == 0;
        encoder.SetTransform8x8(isSkipped);
        return isSkipped;
    }

    /// <summary>
    /// Feeds the macroblock's coefficients to a CoefficientWriter in a fixed order: the DC block
    /// for intra 16x16, then sixteen luma blocks of 16 coefficients from GetLookup, then eight
    /// chroma blocks from GetProbabilities, all between UnpackCoefficientFlags and
    /// PackCoefficientFlags.
    /// </summary>
    private void RecordTokens(IntraMacroblockEncoder block, RangeCoderState model)
    {
        CoefficientWriter writer = new CoefficientWriter();
        bool isIntra16 = block.GetCurrentMacroblock().anpq() == IntraPartition.I16X16;
        block.UnpackCoefficientFlags();
        // For intra 16x16 the DC codes use slot 8 of both sum arrays as context, and the luma
        // blocks are then written after azku(1, 0); other partitions go straight to azku(0, 3).
        if (isIntra16)
        {
            writer.azku(0, 1, GetBitstreamWriter());
            writer.azkv(model.GetCodes());
            int dcContext = writer.azkw(block.GetHorizontalSums()[8] + block.GetVerticalSums()[8]);
            block.GetHorizontalSums()[8] = dcContext;
            block.GetVerticalSums()[8] = dcContext;
            writer.azku(1, 0, GetBitstreamWriter());
        }
        else
        {
            writer.azku(0, 3, GetBitstreamWriter());
        }

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Block (i, j) reads 16 coefficients at 16*(j+4*i), so i 2 and j 1 give offset
                // 144. Its context adds GetHorizontalSums()[j] and GetVerticalSums()[i], and the
                // azkw result is stored back in both, so later blocks sharing that row or column
                // index read it.
                int ctx = block.GetHorizontalSums()[j] + block.GetVerticalSums()[i];
                Span<short> src = model.GetLookup().AsSpan(16 * (j + i * 4), 16);
                writer.azkv(src);
                int lumaContext = writer.azkw(ctx);
                block.GetHorizontalSums()[j] = lumaContext;
                block.GetVerticalSums()[i] = lumaContext;
            }
        }

        writer.azku(0, 2, GetBitstreamWriter());
        // k values 0 and 2 select two 2x2 groups: k 2, l 1 and m 0 read coefficients at 16*6 = 96,
        // with context slots 6 and 7.
        for (int k = 0; k <= 2; k += 2)
        {
            for (int l = 0; l < 2; l++)
            {
                for (int m = 0; m < 2; m++)
                {
                    int ctx2 = block.GetHorizontalSums()[4 + k + m] + block.GetVerticalSums()[4 + k + l];
                    Span<short> src2 = model.GetProbabilities().AsSpan(16 * (k * 2 + m + l * 2), 16);
                    writer.azkv(src2);
                    int chromaContext = writer.azkw(ctx2);
                    block.GetHorizontalSums()[4 + k + m] = chromaContext;
                    block.GetVerticalSums()[4 + k + l] = chromaContext;
                }
            }
        }

        block.PackCoefficientFlags();
    }

    /// <summary>
    /// Inverts a 0 to 255 score, so 90 becomes 165, before vtp with 0 and 255.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static int FinalizeAlpha(int v)
    {
        v = 255 - v;
        return AbsDifferenceSums.vtp(v, 0, 255);
    }

    /// <summary>
    /// Maps quality from 0 to 1 onto 0 to 1: below 0.75 it takes the cube root of qp*2/3, otherwise
    /// of 2*qp-1. Both branches give 0.5 at qp 0.75, so qp 0.5 gives about 0.69 and qp 1 gives 1.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static double QualityToCompression(double qp)
    {
        return global::System.Math.Pow((qp < 0.75) ? (qp * 0.6666666666666666) : (2.0 * qp - 1.0), 0.33333333333333331);
    }

    /// <summary>
    /// Caps the second index at 63 for EncodingTables.apos; the first index comes from the
    /// probability table's adao().
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private int LookupFilterStrength(int ctx0, int bit)
    {
        int bit2 = ((bit < 64) ? bit : 63);
        return EncodingTables.apos[ctx0, bit2];
    }

    /// <summary>
    /// Returns 99 when either input is 0 or negative; otherwise it returns 10*log10(255^2 * size /
    /// amse), so size 1000 and amse 65025 give 30.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static double ComputePsnr(long amse, long size)
    {
        if (amse <= 0 || size <= 0)
        {
            return 99.0;
        }

        return 10.0 * global::System.Math.Log10((double)(65025f * size / amse));
    }

    /// <summary>
    /// Rounded share of p0 scaled to 0 to 255: 30 and 10 give (7650+20)/40 = 191, and no counts at
    /// all gives 255.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static int ComputeProbability(int p0, int p1)
    {
        int total = p0 + p1;
        if (total == 0)
        {
            return 255;
        }

        return (255 * p0 + (total >> 1)) / total;
    }
}
