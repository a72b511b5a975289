/*
 * Turns crossing positions produced by a fis iterator into per-cell coverage rows. ComputeCoverage
 * makes two passes with fresh iterators built from the same arguments. The first pass copies every
 * step's positions for each line into Crossings. The second calls AccumulateCoverage once per line
 * on that line's slice of a row-major height-by-width buffer. AccumulateCoverage reads each step's
 * positions as start/end pairs and adds partial coverage to the two edge cells. The cells between
 * them get full-step runs, and identical runs are batched through FlushRuns and AddRun.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal static class CoverageRasterizer
{
    #region Methods

    /// <summary>
    /// The iterator is taken by ref, so advancing it here also moves the caller's iterator, and
    /// ComputeCoverage's next MoveNextStep continues from where this call stopped. Returns true
    /// once an edge share above zero is added or a run touches at least one cell.
    /// </summary>
    public static bool AccumulateCoverage(
        this ref fis iterator, int offset, float bias, Span<float> coverage)
    {
        int end;
        var start = default(int);
        var covered = default(bool);

        var length = coverage.Length;

        int runIndex;
        var step = iterator.step;
        int index;
        int pairCount;
        int sampleCount;
        int previousPairCount;
        bool isPowerOfTwo;

        float startPosition;
        float endPosition;
        float fraction;

        var origin = iterator.origin;
        sampleCount = iterator.axtl;
        // Power-of-two test: 4 & 3 is 0, so 4 passes; 6 & 5 is 4, so 6 fails; 0 is excluded by the
        // first check.
        isPowerOfTwo = sampleCount > 0 && (sampleCount & sampleCount - 1) == 0;

        var weight = isPowerOfTwo ? 1F / sampleCount : 0f;

        // runs holds one triple (start, end, count) per pair index, so it needs at least three
        // ints for every pair a step can produce.
        Span<int> runs = iterator.axti;
        previousPairCount = 0;

        while (iterator.TryAdvance())
        {
            pairCount = 0;
            float startWeight, endWeight, startShare, endShare;
            var positions = default(ReadOnlySpan<float>);

            if (iterator.GetCurrentCount() > 0)
            {
                positions = iterator.GetValues();

                // An odd trailing position is dropped: five positions give two pairs.
                if (positions.Length > 1)
                    pairCount = positions.Length >> 1;
            }

            // Pair indices only line up between steps that have the same number of pairs, so
            // pending runs are flushed before the count changes.
            if (pairCount != previousPairCount)
            {
                CoverageRasterizer.FlushRuns(runs, previousPairCount, coverage, length, step, ref covered);
                previousPairCount = pairCount;
            }

            index = 0;

            while (index < pairCount)
            {
                startPosition = positions[index * 2] - offset;
                endPosition = positions[index * 2 + 1] - offset;

                // Example with offset 0, bias 0 and sample count 4 (weight 0.25): the pair 2.3 to
                // 5.6 gives start 2 and end 5. Cell 2 gains (3 - 2.3) × 0.25 = 0.175, cell 5 gains
                // (5.6 - 5) × 0.25 = 0.15, and cells 3 and 4 are left to AddRun.
                start = (int)MathF.Floor(startPosition + bias);
                end = (int)MathF.Floor(endPosition + bias);

                if (isPowerOfTwo)
                {
                    startWeight = start + 1 - startPosition;

                    // Edge cells that fall outside the row are skipped, not clamped.
                    if (start >= 0 && start < length)
                    {
                        ref var cell = ref coverage[start];
                        cell = cell + startWeight * weight;
                        covered |= startWeight > 0f;
                    }

                    endWeight = endPosition - end;

                    if (end >= 0 && end < length)
                    {
                        ref var cell = ref coverage[end];
                        cell = cell + endWeight * weight;
                        covered |= endWeight > 0f;
                    }
                }
                else
                {
                    // Without a power-of-two sample count, the edge fraction is divided by step
                    // and scaled by origin instead of using a fixed weight. Every pair then goes
                    // straight to AddRun with a count of one.
                    fraction = start + 1 - startPosition;

                    if (start >= 0 && start < length)
                    {
                        startShare = fraction / step;
                        ref var cell = ref coverage[start];
                        cell = cell + startShare * origin;
                        covered |= startShare > 0f;
                    }

                    fraction = endPosition - end;

                    if (end >= 0 && end < length)
                    {
                        endShare = fraction / step;
                        ref var cell = ref coverage[end];
                        cell = cell + endShare * origin;
                        covered |= endShare > 0f;
                    }
                }

                if (isPowerOfTwo)
                {
                    runIndex = index * 3;
                    ref int count = ref runs[runIndex + 2];

                    // A pair that repeats the same start and end cells as the previous step at the
                    // same index only bumps its count. Otherwise the old run is applied, and this
                    // pair starts a new one.
                    if (count > 0 && runs[runIndex] == start && runs[runIndex + 1] == end)
                        count++;
                    else
                    {
                        if (count > 0)
                        {
                            CoverageRasterizer.AddRun(runs[runIndex], runs[runIndex + 1], count, coverage, length, step, ref covered);
                        }

                        runs[runIndex] = start;
                        runs[runIndex + 1] = end;
                        count = 1;
                    }
                }
                else
                    CoverageRasterizer.AddRun(start, end, 1, coverage, length, step, ref covered);

                index++;
            }
        }

        // Runs still pending after the last step are applied here.
        CoverageRasterizer.FlushRuns(runs, previousPairCount, coverage, length, step, ref covered);

        return covered;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void FlushRuns(
        Span<int> runs,
        int pairCount,
        Span<float> coverage,
        int length,
        float weight,
        ref bool covered)
    {
        int count;
        var index = 0;

        // Applies every pending run in the first pairCount slots and zeroes its count, so neither
        // a later flush nor a new run in that slot applies it twice.
        while (index < pairCount)
        {
            count = runs[index * 3 + 2];

            if (count > 0)
            {
                CoverageRasterizer.AddRun(runs[index * 3], runs[index * 3 + 1], count, coverage, length, weight, ref covered);
                runs[index * 3 + 2] = 0;
            }

            index++;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void AddRun(
        int start,
        int end,
        int count,
        Span<float> coverage,
        int length,
        float weight,
        ref bool covered)
    {
        int chunk;

        int remaining;

        // Only cells strictly between the edge cells are filled: start 2 and end 5 give from 3 and
        // to 5, two cells. Clamping to 0 and length keeps the range inside the row, and an empty
        // range returns without marking covered.
        var from = Math.Max(start + 1, 0);
        int span;
        var to = Math.Min(end, length);

        if (to <= from)
            return;

        span = to - from;

        while (count > 0)
        {
            // count is split into powers of two, largest first, so a count of 5 adds weight × 4
            // and then weight × 1 over the same cells.
            chunk = 1;

            while (chunk << 1 <= count)
                chunk <<= 1;

            var amount = weight * chunk;

            // Runs of up to four cells are added cell by cell through a ref walk; longer runs go
            // to SpanExtensions.FillSpan on the slice.
            if (span <= 4)
            {
                ref var cell = ref coverage[from];

                remaining = span;

                while (remaining > 0)
                {
                    cell = cell + amount;
                    cell = ref Unsafe.Add(ref cell, 1);

                    remaining--;
                }

            }
            else
                SpanExtensions.FillSpan(coverage.Slice(from, span), amount);

            count -= chunk;
        }

        covered = true;
    }

    internal static CoverageResult ComputeCoverage(DrawOptions options,
        int width,
        int height,
        int level,
        fac parameters,
        float bias)
    {
        int row, line;

        var cache = ImageCache.GetDefault();
        var pool = cache.GetOptions();

        // Crossings pass: it stops early if the iterator runs out of steps, which leaves the later
        // lines null.
        var iterator = fis.Create(options, 0, height, level, parameters, pool);

        var crossings = new float[height][][];

        try
        {
            line = 0;

            while (line < height)
            {
                if (!iterator.MoveNextStep())
                    break;

                // Spans cannot be stored in a list, so each step's values are copied into a new
                // array.
                var values = new List<float[]>();

                while (iterator.TryAdvance())
                {
                    var current = iterator.GetValues();
                    var copy = new float[current.Length];

                    current.CopyTo(copy);
                    values.Add(copy);
                }

                crossings[line] = values.ToArray();

                line++;
            }
        }
        finally
        {
            // Released in finally, so this also happens when a step throws.
            iterator.Release();
        }

        var coverage = new float[height * width];
        var rowCovered = new bool[height];

        // A second iterator with identical arguments replays the same steps for the coverage pass.
        var rowIterator = fis.Create(options, 0, height, level, parameters, pool);

        try
        {
            row = 0;

            while (row < height)
            {
                if (!rowIterator.MoveNextStep())
                    break;

                // Each row writes into its own width-long slice of the row-major buffer, starting
                // at row × width.
                rowCovered[row] = CoverageRasterizer.AccumulateCoverage(ref rowIterator, 0, bias, coverage.AsSpan<float>(row * width, width));

                row++;
            }

        }
        finally
        {
            rowIterator.Release();
        }

        return new(coverage, rowCovered, crossings);
    }

    #endregion
    /// <summary>
    /// Bundles the row-major coverage buffer (height × width), one covered flag per row, and the
    /// copied positions per line and step. Rows or lines past an early stop stay zero, false or
    /// null.
    /// </summary>
    internal sealed class CoverageResult
    {
        #region Fields

        public readonly float[] Coverage;
        public readonly bool[] RowCovered;
        public readonly float[][][] Crossings;

        #endregion
        #region Constructors/Destructors

        public CoverageResult(
            float[] coverage,
            bool[] rowCovered,
            float[][][] crossings)
        {
            this.Coverage = coverage;
            this.RowCovered = rowCovered;
            this.Crossings = crossings;
        }

        #endregion
    }
}
