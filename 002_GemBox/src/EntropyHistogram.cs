/*
 * Counts compression tokens into five histograms (command, literal, distance, insert length,
 * distance code) and estimates their encoded cost, both alone and when two histograms are
 * combined. CountCommand fills the counts. ComputeCosts or EstimateCost then prices each histogram
 * through a ScoreAccumulator and TrendSmoother, refreshing one dirty flag per histogram and, in
 * ComputeCosts, a packed signature. MergeWithCost and EstimateMergedCost use TryEstimateCost to
 * price a merge against a threshold and stop once the running sum exceeds it. MergeCounts writes
 * the combined counts into a result histogram. The accumulator and smoother are reset before each
 * histogram, so no state carries over between populations.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

internal sealed partial class EntropyHistogram : CloneableBase
{
    /// <summary>
    /// Sets the command alphabet size: a value above 0 adds 1 &lt;&lt; lastDistance symbols after
    /// the first 280.
    /// </summary>
    int lastDistance;
    /// <summary>
    /// Component costs set by ComputeCosts; totalCost is the base that MergeWithCost and
    /// EstimateMergedCost build on.
    /// </summary>
    double totalCost, literalCost, commandCost, distanceCost;
    readonly uint[] literalCounts;
    readonly uint[] distanceCounts;
    readonly uint[] insertLengthCounts;
    readonly uint[] distanceCodeCounts;
    readonly uint[] commandCounts;
    /// <summary>
    /// Built by ComputeCosts from the insert, literal and distance signatures, or all ones when
    /// they cannot be packed. TryEstimateCost compares it between two histograms.
    /// </summary>
    uint packedSignature;
    /// <summary>
    /// One flag per histogram, in the order command, literal, distance, insert length, distance
    /// code. PopulationCost sets the flags, and the merge methods treat a clear flag as counts that
    /// need not be added.
    /// </summary>
    readonly bool[] dirtyFlags;

    /// <summary>
    /// The chained constructor allocates fresh arrays, which are then filled from other, so the
    /// copy shares no array with the source.
    /// </summary>
    EntropyHistogram(EntropyHistogram other) : this(other.GetLastDistance())
    {
        // Fast copy construction.

        other.literalCounts.AsSpan().CopyTo(this.literalCounts);
        other.distanceCounts.AsSpan().CopyTo(this.distanceCounts);
        other.insertLengthCounts.AsSpan().CopyTo(this.insertLengthCounts);
        other.distanceCodeCounts.AsSpan().CopyTo(this.distanceCodeCounts);
        other.commandCounts.AsSpan().CopyTo(this.commandCounts);

        other.dirtyFlags.AsSpan().CopyTo(this.dirtyFlags);

        this.totalCost = other.totalCost;
        this.literalCost = other.literalCost;
        this.commandCost = other.commandCost;
        this.distanceCost = other.distanceCost;

        this.packedSignature = other.packedSignature;
    }

    public EntropyHistogram(OrderedItemList commands, int lastDistance)
        : this(lastDistance)
    {
        this.CountCommands(commands);
    }

    public EntropyHistogram(int lastDistance)
    {
        this.SetLastDistance(lastDistance);

        // These arrays hold 257 entries, while the cost and merge code reads only the first 256.
        this.literalCounts = new uint[257];
        this.distanceCounts = new uint[257];
        this.insertLengthCounts = new uint[257];
        this.distanceCodeCounts = new uint[40];

        // 1305 entries. GetCommandAlphabetSize stays inside this for lastDistance up to 10 (280 +
        // 1024 = 1304).
        this.commandCounts = new uint[256 + 1024 + 25];
        this.dirtyFlags = new bool[5];
    }

    public int GetLastDistance() => this.lastDistance;
    public void SetLastDistance(int value) => this.lastDistance = value;

    public double GetTotalCost() => this.totalCost;
    public void SetTotalCost(double value) => this.totalCost = value;

    public double GetLiteralCost() => this.literalCost;
    public void SetLiteralCost(double value) => this.literalCost = value;

    public double GetCommandCost() => this.commandCost;
    public void SetCommandCost(double value) => this.commandCost = value;

    public double GetDistanceCost() => this.distanceCost;
    public void SetDistanceCost(double value) => this.distanceCost = value;

    public uint[] GetLiteralCounts() => this.literalCounts;
    public uint[] GetDistanceCounts() => this.distanceCounts;
    public uint[] GetInsertLengthCounts() => this.insertLengthCounts;
    public uint[] GetCommandCounts() => this.commandCounts;
    public uint[] GetDistanceCodeCounts() => this.distanceCodeCounts;
    public uint GetPackedSignature() => this.packedSignature;
    public void SetPackedSignature(uint value) => this.packedSignature = value;
    public bool[] GetDirtyFlags() => this.dirtyFlags;

    /// <summary>
    /// Deep copy made through the copy constructor.
    /// </summary>
    public CloneableBase __nb2332646ceda3a97f383f964() => new EntropyHistogram(this); // deep copy

    public void CountCommands(OrderedItemList commands)
    {
        // Each token is counted without a distance context, with context 0.
        foreach (CompressionToken command in commands.Items())
            this.CountCommand(command, false, 0);
    }

    public void CountCommand(CompressionToken command, bool useDistanceContext, int context)
    {
        // A literal token spreads its four bytes over four histograms: byte 3 to insert lengths,
        // byte 2 to literals, byte 1 to commands and byte 0 to distances.
        if (command.IsLiteral())
        {
            this.GetInsertLengthCounts()[command.GetByte(3)]++;
            this.GetLiteralCounts()[command.GetByte(2)]++;
            this.GetCommandCounts()[command.GetByte(1)]++;
            this.GetDistanceCounts()[command.GetByte(0)]++;
            return;
        }

        if (command.IsCacheIndex())
        {
            // Cache-index tokens go to the command histogram at 280 plus the packed value; for
            // example, packed value 2 lands at entry 282.
            int index = 280 + (int)command.GetPackedValue();
            this.GetCommandCounts()[index]++;
        }
        else
        {
            int extraBits = 0;
            // For other tokens, bfjo maps the packed length to a code counted at command entry 256
            // + code. It then maps the packed bits, or with a distance context the dxs.anqn
            // result, to a code counted in the 40-entry distance-code histogram.
            int index = MathHelper.bfjo(command.GetPackedLength(), ref extraBits);
            this.GetCommandCounts()[256 + index]++;

            if (!useDistanceContext)
            {
                index = MathHelper.bfjo((int)command.GetPackedBits(), ref extraBits);
            }
            else
            {
                index = MathHelper.bfjo(dxs.anqn(context, (int)command.GetPackedBits()), ref extraBits);
            }

            this.GetDistanceCodeCounts()[index]++;
        }
    }

    /// <summary>
    /// For example, lastDistance 0 gives 280 and lastDistance 4 gives 296.
    /// </summary>
    public int GetCommandAlphabetSize() => 280 + ((this.GetLastDistance() > 0) ? 1 << this.GetLastDistance() : 0);

    public double EstimateCost(ScoreAccumulator accumulator, TrendSmoother smoother)
    {
        // One signature variable is shared by all five populations, so only the dirty flags are
        // kept from this call and the signature is discarded.
        uint signature = 0;
        // The extra-bit terms read command entries 260 to 279 and distance-code entries 4 to 39.
        double cost = PopulationCost(this.GetCommandCounts(), this.GetCommandAlphabetSize(), ref signature, ref this.GetDirtyFlags()[0], accumulator, smoother) +
            PopulationCost(this.GetLiteralCounts(), 256, ref signature, ref this.GetDirtyFlags()[1], accumulator, smoother) +
            PopulationCost(this.GetDistanceCounts(), 256, ref signature, ref this.GetDirtyFlags()[2], accumulator, smoother) +
            PopulationCost(this.GetInsertLengthCounts(), 256, ref signature, ref this.GetDirtyFlags()[3], accumulator, smoother) +
            PopulationCost(this.GetDistanceCodeCounts(), 40, ref signature, ref this.GetDirtyFlags()[4], accumulator, smoother) +
            ExtraBitsCost(this.GetCommandCounts().AsSpan(256), 24) + // cost of longer length and distance extra bits
            ExtraBitsCost(this.GetDistanceCodeCounts().AsSpan(), 40);        // cost of longer distance extra bits
        return cost;
    }


    public void ComputeCosts(ScoreAccumulator accumulator, TrendSmoother smoother)
    {
        // otherSignature receives both the distance-code and the command results and is never
        // packed.
        uint insertSignature = 0, literalSignature = 0, distanceSignature = 0, otherSignature = 0;
        double distanceCodeCost;

        double insertCost = PopulationCost(this.GetInsertLengthCounts(), 256, ref insertSignature, ref this.GetDirtyFlags()[3], accumulator, smoother);
        distanceCodeCost = PopulationCost(this.GetDistanceCodeCounts(), 40, ref otherSignature, ref this.GetDirtyFlags()[4], accumulator, smoother) +
            ExtraBitsCost(this.GetDistanceCodeCounts().AsSpan(), 40);    // cost of longer distance extra bits
        this.SetLiteralCost(PopulationCost(this.GetCommandCounts(), this.GetCommandAlphabetSize(), ref otherSignature, ref this.GetDirtyFlags()[0], accumulator, smoother) +
            ExtraBitsCost(this.GetCommandCounts().AsSpan(256), 24)); // cost of longer length and distance extra bits
        this.SetCommandCost(PopulationCost(this.GetLiteralCounts(), 256, ref literalSignature, ref this.GetDirtyFlags()[1], accumulator, smoother));
        this.SetDistanceCost(PopulationCost(this.GetDistanceCounts(), 256, ref distanceSignature, ref this.GetDirtyFlags()[2], accumulator, smoother));
        // The total is the sum of all five population costs and both extra-bit terms; the insert
        // and distance-code costs are kept only inside this total.
        this.SetTotalCost(this.GetLiteralCost() + this.GetCommandCost() + this.GetDistanceCost() + insertCost + distanceCodeCost);
        // Any all-ones part makes the OR all ones, which stores the all-ones signature. Otherwise,
        // for example, insert 3, literal 7 and distance 9 pack to 0x03070009.
        if ((insertSignature | literalSignature | distanceSignature) == 0xFFFFFFFF)
        {
            this.SetPackedSignature(0xFFFFFFFF);
        }
        else
        {
            this.SetPackedSignature(insertSignature << 24 | literalSignature << 16 | distanceSignature);
        }
    }

    public double MergeWithCost(EntropyHistogram other, ScoreAccumulator accumulator, TrendSmoother smoother, double threshold, EntropyHistogram result)
    {
        // Adding both totals turns the threshold into an allowed increase. Totals 100 and 50 with
        // threshold 10 give a limit of 160; a merged cost of 155 passes and returns 5.
        double baseCost = this.GetTotalCost() + other.GetTotalCost();
        threshold += baseCost;

        // Only a cost within the limit writes to result; otherwise result is left untouched.
        if (this.TryEstimateCost(other, accumulator, smoother, threshold, 0, out double cost))
        {
            this.MergeCounts(other, result);
            result.SetTotalCost(cost);
            result.SetLastDistance(this.GetLastDistance());
        }
        // If the estimate stopped early, cost is a partial sum already above the raised limit, so
        // the returned value still exceeds the original threshold.
        return cost - baseCost;
    }

    public double EstimateMergedCost(EntropyHistogram other, ScoreAccumulator accumulator, TrendSmoother smoother, double threshold)
    {
        // Starting from minus this histogram's total makes the result the merged cost minus this
        // cost. The threshold is used as given, and an early stop just yields the partial sum.
        double initialCost = -this.GetTotalCost();
        this.TryEstimateCost(other, accumulator, smoother, threshold, initialCost, out double cost);
        return cost;
    }

    public void MergeCounts(EntropyHistogram other, EntropyHistogram result)
    {
        // Command counts are merged only over this histogram's alphabet size.
        int commandSize = this.GetCommandAlphabetSize();
        this.MergeCommandCounts(other, result, commandSize);

        this.MergeLiteralCounts(other, result, 256);
        this.MergeDistanceCounts(other, result, 256);
        this.MergeInsertLengthCounts(other, result, 256);
        this.MergeDistanceCodeCounts(other, result, 40);

        // The merged histogram is dirty wherever either input was, and its signature survives only
        // when both inputs agree.
        for (int i = 0; i < 5; i++)
            result.GetDirtyFlags()[i] = this.GetDirtyFlags()[i] | other.GetDirtyFlags()[i];
        result.SetPackedSignature((this.GetPackedSignature() == other.GetPackedSignature()) ? this.GetPackedSignature() : 0xFFFFFFFF);
    }

    public bool TryEstimateCost(EntropyHistogram other, ScoreAccumulator accumulator, TrendSmoother smoother, double threshold, double initialCost, out double result)
    {
        bool trivial = false;
        result = initialCost;

        // Commands and their extra bits are priced first, before the first threshold check.
        result += EstimateCombinedCost(this.GetCommandCounts(), other.GetCommandCounts(), this.GetCommandAlphabetSize(), this.GetDirtyFlags()[0], other.GetDirtyFlags()[0], false, accumulator, smoother);
        result += CombinedExtraBitsCost(this.GetCommandCounts().AsSpan(256), other.GetCommandCounts().AsSpan(256), 24);   // Cost of longer length and distance extra bits
        if (result > threshold) return false;

        // When both signatures are equal and packable, with each byte 0 or 0xFF, trivial is set;
        // it is passed only to the literal, distance and insert estimates.
        if (this.GetPackedSignature() != 0xFFFFFFFF && this.GetPackedSignature() == other.GetPackedSignature())
        {
            uint insertPart = this.GetPackedSignature() >> 24 & 0xFF;
            uint literalPart = this.GetPackedSignature() >> 16 & 0xFF;
            uint distancePart = this.GetPackedSignature() & 0xFF;
            if (insertPart == 0 || insertPart == 0xFF)
            {
                if (literalPart == 0 || literalPart == 0xFF)
                {
                    if (distancePart == 0 || distancePart == 0xFF)
                    {
                        trivial = true;
                    }
                }
            }
        }

        result += EstimateCombinedCost(this.GetLiteralCounts(), other.GetLiteralCounts(), 256, this.GetDirtyFlags()[1], other.GetDirtyFlags()[1], trivial, accumulator, smoother);
        if (result > threshold) return false;
        result += EstimateCombinedCost(this.GetDistanceCounts(), other.GetDistanceCounts(), 256, this.GetDirtyFlags()[2], other.GetDirtyFlags()[2], trivial, accumulator, smoother);
        if (result > threshold) return false;
        result += EstimateCombinedCost(this.GetInsertLengthCounts(), other.GetInsertLengthCounts(), 256, this.GetDirtyFlags()[3], other.GetDirtyFlags()[3], trivial, accumulator, smoother);
        if (result > threshold) return false;
        // Distance codes are always estimated with trivial set to false.
        result += EstimateCombinedCost(this.GetDistanceCodeCounts(), other.GetDistanceCodeCounts(), 40, this.GetDirtyFlags()[4], other.GetDirtyFlags()[4], false, accumulator, smoother);
        if (result > threshold) return false;
        result += CombinedExtraBitsCost(this.GetDistanceCodeCounts().AsSpan(), other.GetDistanceCodeCounts().AsSpan(), 40); // Cost of longer distance extra bits
        if (result > threshold) return false;

        return true;
    }

    void MergeCommandCounts(EntropyHistogram other, EntropyHistogram result, int range)
    {
        // Counts are added only when both sides are dirty. With one dirty side that side is
        // copied, and with neither the result range is zeroed.
        if (this.GetDirtyFlags()[0])
        {
            if (other.GetDirtyFlags()[0])
            {
                AddCounts(this.GetCommandCounts().AsSpan(), other.GetCommandCounts().AsSpan(), result.GetCommandCounts().AsSpan(), range);
            }
            else
            {
                this.GetCommandCounts().AsSpan(0, range).CopyTo(result.GetCommandCounts());
            }
        }
        else if (other.GetDirtyFlags()[0])
            other.GetCommandCounts().AsSpan(0, range).CopyTo(result.GetCommandCounts());
        else
            result.GetCommandCounts().AsSpan(0, range).Clear();
    }

    /// <summary>
    /// Same dirty-flag pattern as MergeCommandCounts, applied to the literal histogram.
    /// </summary>
    void MergeLiteralCounts(EntropyHistogram other, EntropyHistogram result, int range)
    {
        if (this.GetDirtyFlags()[1])
        {
            if (other.GetDirtyFlags()[1])
            {
                AddCounts(this.GetLiteralCounts().AsSpan(), other.GetLiteralCounts().AsSpan(), result.GetLiteralCounts().AsSpan(), range);
            }
            else
                this.GetLiteralCounts().AsSpan(0, range).CopyTo(result.GetLiteralCounts());
        }
        else if (other.GetDirtyFlags()[1])
            other.GetLiteralCounts().AsSpan(0, range).CopyTo(result.GetLiteralCounts());
        else
            result.GetLiteralCounts().AsSpan(0, range).Clear();
    }

    void MergeDistanceCounts(EntropyHistogram other, EntropyHistogram result, int range)
    {
        if (this.GetDirtyFlags()[2])
        {
            if (other.GetDirtyFlags()[2])
            {
                AddCounts(this.GetDistanceCounts().AsSpan(), other.GetDistanceCounts().AsSpan(), result.GetDistanceCounts().AsSpan(), range);
            }
            else
                this.GetDistanceCounts().AsSpan(0, range).CopyTo(result.GetDistanceCounts());
        }
        else if (other.GetDirtyFlags()[2])
            other.GetDistanceCounts().AsSpan(0, range).CopyTo(result.GetDistanceCounts());
        else
            result.GetDistanceCounts().AsSpan(0, range).Clear();
    }

    void MergeInsertLengthCounts(EntropyHistogram other, EntropyHistogram result, int range)
    {
        if (this.GetDirtyFlags()[3])
        {
            if (other.GetDirtyFlags()[3])
            {
                AddCounts(this.GetInsertLengthCounts().AsSpan(), other.GetInsertLengthCounts().AsSpan(), result.GetInsertLengthCounts().AsSpan(), range);
            }
            else
                this.GetInsertLengthCounts().AsSpan(0, range).CopyTo(result.GetInsertLengthCounts());
        }
        else if (other.GetDirtyFlags()[3])
            other.GetInsertLengthCounts().AsSpan(0, range).CopyTo(result.GetInsertLengthCounts());
        else
            result.GetInsertLengthCounts().AsSpan(0, range).Clear();
    }

    void MergeDistanceCodeCounts(EntropyHistogram other, EntropyHistogram result, int range)
    {
        if (this.GetDirtyFlags()[4])
        {
            if (other.GetDirtyFlags()[4])
            {
                AddCounts(this.GetDistanceCodeCounts().AsSpan(), other.GetDistanceCodeCounts().AsSpan(), result.GetDistanceCodeCounts().AsSpan(), range);
            }
            else
                this.GetDistanceCodeCounts().AsSpan(0, range).CopyTo(result.GetDistanceCodeCounts());
        }
        else if (other.GetDirtyFlags()[4])
            other.GetDistanceCodeCounts().AsSpan(0, range).CopyTo(result.GetDistanceCodeCounts());
        else
            result.GetDistanceCodeCounts().AsSpan(0, range).Clear();
    }

    private static double CombinedExtraBitsCost(Span<uint> first, Span<uint> second, int range)
    {
        double cost = 0;
        // Skips entries 0 to 3 and weights entry i + 2 by i >> 1. For range 24, entries 4 to 23
        // get weights 1 to 10; for range 40, entries 4 to 39 get weights 1 to 18.
        for (int i = 2; i < range - 2; i++)
        {
            int count = (int)(first[i + 2] + second[i + 2]);
            cost += (i >> 1) * count;
        }
        return cost;
    }

    private static double PopulationCost(uint[] counts, int size, ref uint signature, ref bool dirty, ScoreAccumulator accumulator, TrendSmoother smoother)
    {
        // Resets the shared smoother and accumulator so nothing carries over from the previous
        // histogram, then feeds in the first size counts.
        smoother.Reset();
        accumulator.Reset();

        smoother.AccumulateWithComparer(counts, size, accumulator);
        // The signature is the smoother's floor when its count is 1, and all ones otherwise.
        signature = (smoother.GetCount() == 1) ? (uint)smoother.GetFloor() : 0xFFFFFFFF;
        // Dirty when either of the two accumulator matrix entries is nonzero.
        dirty = accumulator.GetMatrix()[1][0] != 0 || accumulator.GetMatrix()[1][1] != 0;
        return smoother.Forecast() + accumulator.Evaluate();
    }

    private static double ExtraBitsCost(Span<uint> counts, int range)
    {
        // Length and distance extra bits
        double cost = 0;
        for (int i = 2; i < range - 2; i++)
        {
            // Same weighting as CombinedExtraBitsCost, applied to a single histogram; the long
            // cast keeps the product from overflowing int.
            cost += (i >> 1) * (long)counts[i + 2];
        }
        return cost;
    }

    private static void AddCounts(Span<uint> first, Span<uint> second, Span<uint> result, int range)
    {
        // The AVX2 path reads and writes the spans by reference without bounds checks, so every
        // span must hold at least range entries.
        if (Avx2.IsSupported)
        {
            ref uint firstRef = ref MemoryMarshal.GetReference(first);
            ref uint secondRef = ref MemoryMarshal.GetReference(second);
            ref uint resultRef = ref MemoryMarshal.GetReference(result);
            int index;
            // Adds 32 entries per pass as four 8-wide vectors. For example, range 257 takes 8
            // passes over entries 0 to 255 and the tail loop adds entry 256; range 40 takes one
            // pass and a tail of 8.
            for (index = 0; index + 32 <= range; index += 32)
            {
                Vector256<uint> first0 = Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref firstRef, index));
                Vector256<uint> first1 = Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref firstRef, index + 8));
                Vector256<uint> first2 = Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref firstRef, index + 16));
                Vector256<uint> first3 = Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref firstRef, index + 24));

                Vector256<uint> second0 = Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref secondRef, index));
                Vector256<uint> second1 = Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref secondRef, index + 8));
                Vector256<uint> second2 = Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref secondRef, index + 16));
                Vector256<uint> second3 = Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref secondRef, index + 24));

                Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref resultRef, index)) = Avx2.Add(first0, second0);
                Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref resultRef, index + 8)) = Avx2.Add(first1, second1);
                Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref resultRef, index + 16)) = Avx2.Add(first2, second2);
                Unsafe.As<uint, Vector256<uint>>(ref Unsafe.Add(ref resultRef, index + 24)) = Avx2.Add(first3, second3);
            }
            for (; index < range; index++)
                result[index] = first[index] + second[index];
            return;
        }

        // Scalar:
        for (int i = 0; i < range; i++)
            result[i] = first[i] + second[i];
    }
}
