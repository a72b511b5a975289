/// <summary>
/// Computes a size for every row track of a TableGrid and a total size for the grid from per-cell
/// measurement ranges. BuildCandidates turns the cells into one MeasurementRange per track, folding
/// in cells that span several tracks and then overriding with each track's own size setting.
/// GetSizeLimits derives the smallest and largest sensible totals, GetPermanentSize reads an
/// explicit grid size, and ResolveSize picks the total. DistributeSpace then fits the tracks to
/// that total, and ShrinkToFit may scale them down to the empty space afterwards.
/// </summary>
internal static class TrackSizeCalculator
{
    /// <summary>
    /// Returns the per-track sizes; minimumSize receives the sum of all track ends and size the
    /// total chosen by ResolveSize, which is then split across the tracks.
    /// </summary>
    public static double[] MeasureTrackSizes(TableGrid grid, double availableSize, System.Converter<GridCell, MeasurementRange> measure, out double minimumSize, out double size)
    {
        double emptySpace;
        CandidateList candidates = BuildCandidates(grid, measure);
        System.Nullable<double> permanentSize;
        double maximumSize;
        GetSizeLimits(candidates, out minimumSize, out maximumSize);
        permanentSize = GetPermanentSize(grid, availableSize);
        emptySpace = availableSize;
        // A negative ayjg() enlarges the empty space by its magnitude, e.g. availableSize 100 and
        // ayjg() -10 give emptySpace 110.
        if (grid.GetLayoutInfo().ayjg() < 0)
        {
            emptySpace -= grid.GetLayoutInfo().ayjg();
        }
        size = ResolveSize(grid.GetLayoutInfo().ayja(), minimumSize, maximumSize, permanentSize, emptySpace);
        double[] result = DistributeSpace(candidates, size);
        if (grid.GetLayoutInfo().ayja())
        {
            // Shrinking runs only without an explicit grid size, or when that size still fits
            // inside the empty space.
            if (!permanentSize.HasValue || permanentSize.Value <= emptySpace)
            {
                ShrinkToFit(candidates, emptySpace);
            }
        }
        return result;
    }

    /// <summary>
    /// Each track takes the largest start, end and width of its directly measured cells, and the
    /// largest ratio among cells that have one (NaN if none). A track is fixed only if every
    /// measured cell is fixed, so a track with no measured cells stays fixed.
    /// </summary>
    private static CandidateList BuildCandidates(TableGrid grid, System.Converter<GridCell, MeasurementRange> measure)
    {
        MeasurementRange range = default(MeasurementRange);
        GridCell cell = default(GridCell);
        int row;
        CandidateList candidates = new CandidateList(grid.Rows().Count);
        double ratio;
        int column;
        double start;
        double end;
        double width;
        System.Collections.Generic.List<GridCell> spannedCells = new System.Collections.Generic.List<GridCell>();
        for (row = 0; row < grid.Rows().Count; row++)
        {
            // Starting from zero means negative measurements never pull a track below 0.
            start = (width = (end = 0.0));
            ratio = double.NaN;
            bool isFixed = true;
            bool hasCells = false;
            for (column = 0; column < grid.Columns().Count; column++)
            {
                cell = grid[column, row];
                // Cells with a column offset of zero and a non-negative row offset are measured
                // here, unless the alignment check is true. Cells with a positive offset span
                // several tracks and are deferred; all other cells are skipped.
                if (cell.GetColumnOffset() == 0 && cell.GetRowOffset() >= 0 && !cell.GetAlignment().__n5cbb17df917f3eb866abdfa2())
                {
                    range = measure(cell);
                    if (range.GetStart() > start)
                    {
                        start = range.GetStart();
                    }
                    if (range.GetEnd() > end)
                    {
                        end = range.GetEnd();
                    }
                    if (range.GetWidth() > width)
                    {
                        width = range.GetWidth();
                    }
                    if (range.HasRatio() && (double.IsNaN(ratio) || range.GetRatio() > ratio))
                    {
                        ratio = range.GetRatio();
                    }
                    if (!range.IsFixed())
                    {
                        isFixed = false;
                    }
                    hasCells = true;
                    continue;
                }
                if (cell.GetColumnOffset() > 0)
                {
                    spannedCells.Add(cell);
                }
            }
            candidates[row] = new MeasurementRange(start, end, width, ratio, isFixed, hasCells);
        }
        // Spanning cells go last so the tracks they cover already hold their own totals to compare
        // against.
        DistributeSpannedCells(candidates, spannedCells, measure);
        ApplyTrackSizes(grid, candidates);
        return candidates;
    }

    /// <summary>
    /// Works in passes. Each pass handles the cells for which TryGetSingleGap succeeds and defers
    /// the rest, so later passes can use tracks filled earlier. A cell covers tracks bvdn() through
    /// bvdn() plus its column offset, inclusive.
    /// </summary>
    private static void DistributeSpannedCells(CandidateList candidates, System.Collections.Generic.List<GridCell> cells, System.Converter<GridCell, MeasurementRange> measure)
    {
        System.Collections.Generic.List<GridCell> pending = new System.Collections.Generic.List<GridCell>();
        while (cells.Count > 0)
        {
            pending.Clear();
            foreach (GridCell cell in cells)
            {
                if (candidates.TryGetSingleGap(cell.GetSheet().bvdn(), cell.GetColumnOffset(), out var gapIndex))
                {
                    MeasurementRange measured = measure(cell);
                    int first = cell.GetSheet().bvdn();
                    double startSum = candidates.SumRange(first, cell.GetColumnOffset(), range => range.GetStart());
                    double endSum = candidates.SumRange(first, cell.GetColumnOffset(), range => range.GetEnd());
                    double widthSum = candidates.SumRange(first, cell.GetColumnOffset(), range => range.GetWidth());
                    double ratioSum = candidates.SumRange(first, cell.GetColumnOffset(), range => range.HasRatio() ? range.GetRatio() : 0.0);
                    // Growth is how far the cell exceeds its covered tracks combined, e.g. a cell
                    // start of 60 over track starts 20 and 25 gives startSum 45 and minGrowth 15.
                    double minGrowth = measured.GetStart() - startSum;
                    double maxGrowth = measured.GetEnd() - endSum;
                    double widthGrowth = measured.GetWidth() - widthSum;
                    double ratioGrowth = (measured.HasRatio() ? (measured.GetRatio() - ratioSum) : 0.0);
                    if (gapIndex >= 0)
                    {
                        // All growth, floored at zero, goes to the one gap track. That track is
                        // fixed only if the cell is fixed and the sum counting non-fixed tracks as
                        // 1 is 0.
                        candidates[gapIndex] = new MeasurementRange(System.Math.Max(minGrowth, 0.0), System.Math.Max(maxGrowth, 0.0), System.Math.Max(widthGrowth, 0.0), measured.HasRatio() ? System.Math.Max(ratioGrowth, 0.0) : double.NaN, measured.IsFixed() && candidates.SumRange(first, cell.GetColumnOffset(), range => range.IsFixed() ? 0.0 : 1.0) == 0.0, enable: true);
                    }
                    else if ((minGrowth > 0.0 || maxGrowth > 0.0 || widthGrowth > 0.0 || ratioGrowth > 0.0) && !candidates.TryReplaceLast(first, cell.GetColumnOffset(), range => new MeasurementRange((minGrowth > 0.0) ? (range.GetStart() + minGrowth) : range.GetStart(), (maxGrowth > 0.0) ? (range.GetEnd() + maxGrowth) : range.GetEnd(), (widthGrowth > 0.0) ? (range.GetWidth() + widthGrowth) : range.GetWidth(), (ratioGrowth > 0.0) ? ((range.HasRatio() ? range.GetRatio() : 0.0) + ratioGrowth) : range.GetRatio(), range.IsFixed() && measured.IsFixed(), enable: true)))
                    {
                        int last = first + cell.GetColumnOffset();
                        // Walks from the last covered track back to the first.
                        for (int i = last; i >= first; i--)
                        {
                            MeasurementRange current = candidates[i];
                            // Growth is split in proportion to current starts: 15 over starts 20
                            // and 25 gives about 6.67 and 8.33, totalling 60. If startSum is 0,
                            // every track gets the full growth.
                            double newStart = (minGrowth > 0.0) ? (current.GetStart() + ((startSum != 0.0) ? (minGrowth * current.GetStart() / startSum) : minGrowth)) : current.GetStart();
                            double newWidth = (widthGrowth > 0.0) ? (current.GetWidth() + ((widthSum != 0.0) ? (widthGrowth * current.GetWidth() / widthSum) : widthGrowth)) : current.GetWidth();
                            double currentRatio = current.HasRatio() ? current.GetRatio() : 0.0;
                            // With a ratio sum of zero, only tracks that already have a ratio
                            // receive the full ratio growth. Without growth the existing ratio,
                            // possibly NaN, is kept.
                            double newRatio = (ratioGrowth > 0.0) ? (currentRatio + ((ratioSum != 0.0) ? (ratioGrowth * currentRatio / ratioSum) : (current.HasRatio() ? ratioGrowth : 0.0))) : current.GetRatio();
                            // An infinite width from a zero-width sum falls back to the track's
                            // previous width.
                            if (double.IsInfinity(newWidth))
                            {
                                newWidth = current.GetWidth();
                            }
                            double newEnd = current.GetEnd();
                            if (maxGrowth > 0.0)
                            {
                                // End growth is consumed greedily from the last track, capped by
                                // the room up to each track's new width, and the rest passes to
                                // earlier tracks. For example, growth 30 with end 10 and width 25
                                // takes 15 here and leaves 15.
                                double step = ((newWidth > 0.0) ? System.Math.Min(maxGrowth, newWidth - newEnd) : maxGrowth);
                                newEnd += step;
                                maxGrowth -= step;
                            }
                            candidates[i] = new MeasurementRange(newStart, newEnd, newWidth, newRatio, current.IsFixed() && measured.IsFixed(), enable: true);
                        }
                    }
                }
                else
                {
                    pending.Add(cell);
                }
            }
            // A pass with no progress ends the loop; cells still pending are left unapplied rather
            // than looping forever.
            if (pending.Count == cells.Count)
            {
                break;
            }
            // The deferred cells become the next working list, and the old list is reused as the
            // pending buffer, cleared at the start of the pass.
            TextHelpers.Swap(ref cells, ref pending);
        }
    }

    /// <summary>
    /// Each track's own size setting replaces its width and ratio, keeping start and end and
    /// passing false for makeSizePermanent_. A clamped range keeps its measured values when ayja()
    /// is true or the range is not fixed.
    /// </summary>
    private static void ApplyTrackSizes(TableGrid grid, CandidateList candidates)
    {
        for (int i = 0; i < grid.Rows().Count; i++)
        {
            MeasurementRange range = candidates[i];
            if (range.IsClamped() && (grid.GetLayoutInfo().ayja() || !range.IsFixed()))
            {
                continue;
            }
            AlignmentKind alignment = grid.Rows()[i].bvdr().bnqw();
            switch (alignment.tdm())
            {
                case MeasureMode.Point:
                    candidates[i] = new MeasurementRange(range.GetStart(), range.GetEnd(), alignment.tdk(), double.NaN, makeSizePermanent_: false, enable: true);
                    break;
                case MeasureMode.Percent:
                    candidates[i] = new MeasurementRange(range.GetStart(), range.GetEnd(), range.GetWidth(), alignment.tdk(), makeSizePermanent_: false, enable: true);
                    break;
                default:
                    candidates[i] = new MeasurementRange(range.GetStart(), range.GetEnd(), 17.858267716535433, double.NaN, makeSizePermanent_: false, enable: true);
                    break;
            }
        }
    }

    /// <summary>
    /// The minimum is the sum of track ends. The maximum is the sum of widths when no track has a
    /// ratio. Otherwise it is the largest width/ratio, raised to cover the non-ratio widths scaled
    /// by the space left after the ratios.
    /// </summary>
    private static void GetSizeLimits(CandidateList candidates, out double minimumSize, out double maximumSize)
    {
        minimumSize = candidates.Sum(range => range.GetEnd());
        double ratioSum;
        if (candidates.CountWhere(range => range.HasRatio(), range => range.GetRatio(), out ratioSum) > 0)
        {
            double maxStarSize = candidates.MaxWhere(range => range.HasRatio() && range.GetRatio() > 0.0, range => range.GetWidth() / range.GetRatio(), 0.0);
            double fixedWidth;
            if (candidates.CountWhere(range => !range.HasRatio(), range => range.GetWidth(), out fixedWidth) > 0)
            {
                if (ratioSum >= 1.0)
                {
                    maximumSize = double.MaxValue;
                    return;
                }
                // For example, ratios summing to 0.5 and non-ratio widths of 150 give 150 / 0.5 =
                // 300. A ratio sum of 1 or more would divide by zero or a negative number, hence
                // the earlier MaxValue return.
                double scaledSize = fixedWidth / (1.0 - ratioSum);
                maximumSize = System.Math.Max(maxStarSize, scaledSize);
            }
            else
            {
                maximumSize = maxStarSize;
            }
        }
        else
        {
            maximumSize = candidates.Sum(range => range.GetWidth());
        }
    }

    private static double ResolveSize(bool enabled, double initialMeasureSize, double maxMeasureSize, System.Nullable<double> permanentSize, double emptySpace)
    {
        // A positive explicit size, or any explicit size when enabled is false, wins but never
        // goes below the minimum. A zero or negative explicit size with enabled true falls
        // through.
        if (permanentSize.HasValue)
        {
            if (permanentSize.Value > 0.0 || !enabled)
            {
                return System.Math.Max(initialMeasureSize, permanentSize.Value);
            }
        }
        if (enabled)
        {
            // The empty space is clamped between minimum and maximum, e.g. minimum 80, empty 120
            // and maximum 100 give 100. If the minimum exceeds the maximum, the maximum wins.
            return System.Math.Min(System.Math.Max(initialMeasureSize, emptySpace), maxMeasureSize);
        }
        return maxMeasureSize;
    }

    private static double[] DistributeSpace(CandidateList candidates, double availableSize)
    {
        // Rounding to 5 decimals keeps floating-point residue from triggering either branch.
        double remaining = availableSize - candidates.SumAll(range => range.Evaluate(availableSize));
        if (System.Math.Round(remaining, 5) > 0.0)
        {
            double weight;
            // Surplus goes to the first group that has members: fixed tracks, then unbounded, then
            // ratio tracks. With a positive weight each track is scaled by (1 + share), e.g.
            // surplus 30 over weight 60 gives share 0.5, so width 40 becomes 60. With weight 0 the
            // surplus is split evenly by count.
            int count = candidates.CountMatching(range => range.IsFixed(), out weight);
            if (count > 0)
            {
                double share = remaining / ((weight > 0.0) ? weight : ((double)count));
                remaining = availableSize - candidates.SumWhere(range => range.IsFixed(), range => (weight > 0.0) ? ((1.0 + share) * range.GetWidth()) : share);
            }
            else
            {
                count = candidates.CountMatching(range => range.IsUnbounded(), out weight);
                if (count > 0)
                {
                    double share = remaining / ((weight > 0.0) ? weight : ((double)count));
                    remaining = availableSize - candidates.SumWhere(range => range.IsUnbounded(), range => (weight > 0.0) ? ((1.0 + share) * range.GetWidth()) : share);
                }
                else
                {
                    count = candidates.CountMatching(range => range.HasRatio(), out weight);
                    if (count > 0)
                    {
                        double share = remaining / ((weight > 0.0) ? weight : ((double)count));
                        remaining = availableSize - candidates.SumWhere(range => range.HasRatio(), range => (weight > 0.0) ? ((1.0 + share) * range.Evaluate(availableSize)) : share);
                    }
                }
            }
        }
        // On a deficit, fixed tracks drop toward their ends. With ends summing to 70 of 100,
        // remaining is 30; a deficit of 10 gives ratio 0.75, so each track takes end + 0.75 ×
        // (width − end). Unbounded and then ratio tracks follow the same way.
        if (System.Math.Round(remaining, 5) < 0.0)
        {
            double deficit = -remaining;
            remaining = availableSize - candidates.SumWhere(range => range.IsFixed(), range => range.GetEnd());
            if (remaining > 0.0)
            {
                double ratio = remaining / (deficit + remaining);
                remaining = availableSize - candidates.SumWhere(range => range.IsFixed(), range => range.GetEnd() + ratio * (range.GetWidth() - range.GetEnd()));
            }
        }
        if (System.Math.Round(remaining, 5) < 0.0)
        {
            double deficit = -remaining;
            remaining = availableSize - candidates.SumWhere(range => range.IsUnbounded(), range => range.GetEnd());
            if (remaining > 0.0)
            {
                double ratio = remaining / (deficit + remaining);
                remaining = availableSize - candidates.SumWhere(range => range.IsUnbounded(), range => range.GetEnd() + ratio * (range.GetWidth() - range.GetEnd()));
            }
        }
        if (System.Math.Round(remaining, 5) < 0.0)
        {
            double deficit = -remaining;
            remaining = availableSize - candidates.SumWhere(range => range.HasRatio(), range => range.GetEnd());
            if (remaining > 0.0)
            {
                double ratio = remaining / (deficit + remaining);
                remaining = (ratio == 0.0) ? (availableSize - candidates.SumWhere(range => range.HasRatio(), range => 0.0)) : (availableSize - candidates.SumWhere(range => range.HasRatio(), range => range.GetEnd() + ratio * (range.Evaluate(availableSize) - range.GetEnd())));
            }
        }
        return candidates.GetScores();
    }

    private static void ShrinkToFit(CandidateList candidates, double availableSpace)
    {
        // When the track starts alone reach the available space, nothing is scaled.
        if (candidates.Sum(range => range.GetStart()) >= availableSpace)
        {
            candidates.SumAll(range => range.GetStart());
            return;
        }
        // Repeatedly scales by available/total until the total matches to 5 decimals, e.g. a total
        // of 120 against 100 uses a factor of about 0.833.
        for (double total = candidates.SumScores(); System.Math.Round(total - availableSpace, 5) > 0.0; total = candidates.SumClampedScores(availableSpace / total))
        {
        }
    }

    /// <summary>
    /// Point gives the value minus the left and right side sizes, e.g. 500 with sides of 5 each
    /// gives 490. Percent multiplies the value by availableSize, e.g. 0.5 × 400 = 200, but returns
    /// null when availableSize equals double.MaxValue minus the sides. Auto gives null, and any
    /// other mode throws.
    /// </summary>
    private static System.Nullable<double> GetPermanentSize(TableGrid grid, double availableSize)
    {
        switch (grid.GetLayoutInfo().ayjc().tdm())
        {
            case MeasureMode.Point:
                return new System.Nullable<double>(grid.GetLayoutInfo().ayjc().tdk() - (grid.GetSideSize(Side.Left, startForTopLeft_: false) + grid.GetSideSize(Side.Right, startForTopLeft_: false)));
            case MeasureMode.Percent:
                if (availableSize == double.MaxValue - (grid.GetSideSize(Side.Left, startForTopLeft_: false) + grid.GetSideSize(Side.Right, startForTopLeft_: false)))
                {
                    return default(System.Nullable<double>);
                }
                return new System.Nullable<double>(grid.GetLayoutInfo().ayjc().tdk() * availableSize);
            case MeasureMode.Auto:
                return default(System.Nullable<double>);
            default:
                throw new System.NotSupportedException(StringTable.bvwc(-1060879469));
        }
    }
}
