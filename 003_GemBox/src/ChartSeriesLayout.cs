/// <summary>
/// Sizes and draws a block of entries placed around a chart. LayoutElements picks the visible
/// entries, measures them and works out how many fit and how many go in each row; Render then draws
/// from that result. The two passes share state through the area object: secondaryPoints holds the
/// chosen entries, firstIndex the number to draw and lastIndex the entries per row, so
/// LayoutElements must run before Render. Left and right positions stack entries in one column and
/// other positions flow them in wrapping rows. A non-null layout from area.series sizes the block
/// from its own fractions and spreads the entries over it as a grid.
/// </summary>
internal abstract class ChartSeriesLayout : ChartElementRenderer {
    protected ChartSeriesLayout(ChartContext2 context) : base(context) {
    }

    internal override void LayoutElements() {
        int index;
        ChartAreaLayout area;
        ChartModel2 model;
        AxisScale[] entries, items;
        int count;

        model = (ChartModel2)ResolveHost().GetModel();
        area = model.areaLayout;
        // Without an area layout there is nothing to size, and Render makes the same check.
        if (area == null)
            return;

        CellFormat2 layout;
        int columns;
        double horizontalPadding;
        int fittedColumns;
        double totalWidth;
        int rows;
        double rowCapacity, verticalPadding;
        int maxRows;
        double entryWidth;
        int availableRows, requiredRows;
        var plotBounds = model.GetContext().GetBounds();

        layout = area.series.layout;
        var isVertical = area.series.GetPosition() == Edge2.Left || area.series.GetPosition() == Edge2.Right;

        // Render passes area.legend as the outline pen and insets entries by 6 times this factor,
        // which is half of the 12-per-factor padding used below.
        var borderFactor = area.legend.IsEmpty() ? 1 : 2;
        var width = new System.Func<AxisScale, double>((AxisScale scale) => scale.GetWidth());

        // The chosen entries are stored on the area because Render reads them back from
        // secondaryPoints instead of selecting them again.
        area.secondaryPoints = entries = SelectEntries(model, area);
        items = entries;
        var measureBounds = GetMeasureBounds(area, layout, plotBounds, isVertical);
        ImageSize maxSize;
        // count is the number of chosen entries. maxSize is the widest and tallest entry after the
        // MajorLine column is aligned, so every later size is based on one uniform cell.
        count = MeasureEntries(items, measureBounds, out maxSize);

        // This is the total padding across both sides, and entries are spaced 5 apart in both
        // directions.
        horizontalPadding = 12 * borderFactor;
        verticalPadding = 12 * borderFactor;

        if (isVertical) {
            var titleHeight = model.title == null || model.title.text.IsEmpty() ? 0 : model.title.GetHeight();
            // This counts how many rows of height h, with 5 between them, fit in the plot height
            // left after the title and padding; the +5 cancels the gap the last row doesn't need.
            // For example, a plot of 300, title 20, padding 12 and h 15 give (300 - 20 - 12 + 5) /
            // 20 = 13.
            maxRows = (int)((plotBounds.GetHeight() - titleHeight - verticalPadding + 5) / (maxSize.GetHeight() + 5));

            // Both indices take the same value here, because a column shows at most maxRows
            // entries and Render stops after firstIndex of them.
            area.firstIndex = area.lastIndex = System.Math.Min(count, maxRows);

            // When entries are cut off, the width only has to fit the ones that will be drawn, so
            // it is the widest of the first maxRows; otherwise the aligned maximum width is used.
            entryWidth = maxRows > 0 && maxRows < count ? System.Linq.Enumerable.Max(System.Linq.Enumerable.Take(entries, maxRows), width) : maxSize.GetWidth();

            // With 13 rows of height 15, this is 13*15 + 12*5 + 12 = 267.
            var areaHeight = area.lastIndex * maxSize.GetHeight() + (area.lastIndex - 1) * 5 + verticalPadding;
            var areaWidth = entryWidth + horizontalPadding;

            // Without a layout the measured sizes become the actual sizes; with one they are only
            // overrides, and ApplyLayout below settles the final area size.
            if (layout == null) {
                area.SetWidth(areaWidth);
                area.SetHeight(areaHeight);

                items = entries;

                for (index = 0; index < items.Length; index++) {
                    var entry = items[index];
                    entry.SetWidth(entryWidth);
                    entry.SetHeight(maxSize.GetHeight());
                }
            } else {
                area.SetWidthOverride(areaWidth);
                area.SetHeightOverride(areaHeight);

                items = entries;

                for (index = 0; index < items.Length; index++)
                    items[index].SetWidth(entryWidth);
            }
        } else {
            // This is the width of a single row holding every entry at its own width, with 5
            // between entries plus padding.
            totalWidth = System.Linq.Enumerable.Sum(entries, width) + ((count - 1) * 5) + horizontalPadding;
            columns = count;
            rows = 1;
            if (totalWidth > plotBounds.GetWidth() - horizontalPadding) {
                // Columns of uniform width are fitted, at least one; rows follow from that, and
                // columns are recomputed so the rows come out even. For example, 7 entries, plot
                // 200, padding 12 and width 40 give 193 / 45 = 4 columns, then 2 rows, then ceil(7
                // / 2) = 4 columns; 5 entries on 4 columns give 2 rows and then 3 columns.
                columns = System.Math.Max(1, (int)((plotBounds.GetWidth() - horizontalPadding + 5) / (maxSize.GetWidth() + 5)));
                rows = (int)System.Math.Ceiling((double)count / columns);
                columns = (int)System.Math.Ceiling((double)count / rows);
                // Once the entries wrap, each column is counted at the maximum width.
                totalWidth = columns * maxSize.GetWidth() + (columns - 1) * 5 + horizontalPadding;

                if (layout == null) {
                    items = entries;

                    for (index = 0; index < items.Length; index++) {
                        var entry = items[index];
                        entry.SetWidth(maxSize.GetWidth());
                    }
                } else {
                    items = entries;

                    for (index = 0; index < items.Length; index++) {
                        var entry = items[index];
                        entry.SetMinimum(maxSize.GetWidth());
                    }
                }
            }

            // firstIndex is how many entries Render draws, and lastIndex is how many it places per
            // row before wrapping.
            area.firstIndex = count;
            area.lastIndex = columns;
            var areaHeight = rows * maxSize.GetHeight() + (rows - 1) * 5 + verticalPadding;

            if (layout == null) {
                area.SetWidth(totalWidth);
                area.SetHeight(areaHeight);

                items = entries;

                for (index = 0; index < items.Length; index++)
                    items[index].SetHeight(maxSize.GetHeight());
            } else {
                area.SetWidthOverride(totalWidth);
                area.SetHeightOverride(areaHeight);

                items = entries;
                for (index = 0; index < items.Length; index++) {
                    var entry = items[index];
                    entry.SetMaximum(maxSize.GetHeight());
                }
            }
        }

        if (layout != null) {
            // The layout fixes the area's final bounds, and the entries are then refitted into
            // that box.
            area.ApplyLayout(layout, plotBounds, null, null);

            // In this check the gap between entries counts as 2.2 instead of 5.
            var requiredWidth = System.Linq.Enumerable.Sum(entries, scale => scale.GetWidth()) + (entries.Length - 1) * 2.2;
            fittedColumns = count;
            if (requiredWidth > area.GetWidth()) {
                fittedColumns = System.Math.Max(1, (int)(area.GetWidth() / maxSize.GetWidth()));
                rowCapacity = area.GetHeight() / (double)maxSize.GetHeight();
                // A row that is more than two thirds visible counts as a full row. For example, 50
                // / 15 = 3.33 keeps 3 rows, while 55 / 15 = 3.67 becomes 4.
                if (rowCapacity % 1 > (2.0 / 3))
                    rowCapacity++;
                availableRows = System.Math.Max(1, (int)rowCapacity);
                requiredRows = (int)System.Math.Ceiling((double)count / fittedColumns);
                // When the rows needed exceed the rows available, count is cut to a full grid, so
                // Render draws only fittedColumns times availableRows entries. For example, width
                // 100 with cell 30 gives 3 columns and height 50 with cell 15 gives 3 rows, so 10
                // entries would need 4 rows and are cut to 9.
                if (availableRows < requiredRows) {
                    requiredRows = availableRows;
                    count = fittedColumns * availableRows;
                }

                // Columns are rebalanced over the rows in use, so 9 entries on 3 rows give 3
                // columns.
                fittedColumns = (int)System.Math.Ceiling((double)count / requiredRows);
                items = entries;
                for (index = 0; index < items.Length; index++)
                    items[index].SetWidth(maxSize.GetWidth());
            }

            area.firstIndex = count;
            area.lastIndex = fittedColumns;

            items = entries;
            for (index = 0; index < items.Length; index++)
                items[index].SetHeight(maxSize.GetHeight());
        }
    }
    internal override void Render(DrawingContext2 context) {
        ChartAreaLayout area;
        AxisScale[] entries;
        double horizontalGap;
        int borderFactor;
        double verticalGap;
        int drawn;
        AxisScale first;
        int columns;
        int rows;

        area = ((ChartModel2)ResolveHost().GetModel()).areaLayout;
        if (area == null)
            return;

        // Entries come from the list LayoutElements stored. One context and one renderer are
        // reused, with each entry set as the element just before it is drawn.
        entries = area.secondaryPoints;
        var entryContext = new ChartContext2(ResolveHost());
        var renderer = new ChartRenderer(entryContext);

        CellFormat2 layout;
        layout = area.series.layout;
        var isVertical = area.series.GetPosition() == Edge2.Left || area.series.GetPosition() == Edge2.Right;

        borderFactor = area.legend.IsEmpty() ? 1 : 2;

        var position = area.GetBounds();
        // area.yAxis is passed as the fill with no pen, and it is drawn before the entries so they
        // sit on top of it.
        if (!area.yAxis.IsEmpty())
            context.DrawRectangle(area.yAxis, default(Pen), area.GetBounds());

        horizontalGap = 0;
        verticalGap = 0;

        // Under a layout, the free space is split evenly into columns + 1 gaps across and rows + 1
        // gaps down, using the first entry's size as the cell size. For example, a width of 100
        // with entries 30 wide in 3 columns gives (100 - 90) / 4 = 2.5.
        if (layout != null && entries.Length > 0) {
            first = System.Linq.Enumerable.First(entries);
            columns = area.lastIndex;
            rows = (int)System.Math.Ceiling((double)area.firstIndex / area.lastIndex);

            horizontalGap = (area.GetWidth() - (first.GetWidth() * columns)) / (columns + 1);
            verticalGap = (area.GetHeight() - (first.GetHeight() * rows)) / (rows + 1);

            position.SetX(position.GetX() + horizontalGap);
            position.SetY(position.GetY() + verticalGap);
        } else {
            // Otherwise the entries start inset by 6 times the factor, half of the padding
            // reserved in LayoutElements.
            position.SetX(position.GetX() + (6 * borderFactor));
            position.SetY(position.GetY() + (6 * borderFactor));
        }

        drawn = 0;
        var column = 0;
        foreach (AxisScale entry in entries) {
            // Only firstIndex entries are drawn, so any entries beyond a count cut in
            // LayoutElements are skipped.
            if (drawn >= area.firstIndex)
                break;

            ClipRegion entryBounds = position;

            entryBounds.SetWidth(entry.GetWidth());
            entryBounds.SetHeight(entry.GetHeight());
            entry.SetBounds(entryBounds);

            entryContext.SetElement(entry);
            renderer.Render(context);

            // A layout grid moves across by the entry width plus the even gap and wraps after
            // lastIndex entries. A left or right block moves down by the height plus 5. Any other
            // block moves across by the width plus 5 and wraps back to the left inset after
            // lastIndex entries.
            if (layout != null) {
                position.SetX(position.GetX() + (entryBounds.GetWidth() + horizontalGap));
                column += 1;
                if (column >= area.lastIndex) {
                    var areaBounds = area.GetBounds();
                    position.SetX(areaBounds.GetX() + horizontalGap);
                    position.SetY(position.GetY() + (entryBounds.GetHeight() + verticalGap));

                    column = 0;
                }
            } else if (isVertical) {
                position.SetY(position.GetY() + (entryBounds.GetHeight() + 5));
            } else {
                position.SetX(position.GetX() + (entryBounds.GetWidth() + 5));
                column += 1;
                if (column >= area.lastIndex) {
                    var areaBounds = area.GetBounds();
                    position.SetX(areaBounds.GetX() + (6 * borderFactor));
                    position.SetY(position.GetY() + (entryBounds.GetHeight() + 5));

                    column = 0;
                }
            }

            drawn += 1;
        }

        // The outline is drawn last, with area.legend as the pen and an empty brush, so it lies
        // over the entries.
        if (!area.legend.IsEmpty())
            context.DrawRectangle(Brush3.EmptyColor, area.legend, area.GetBounds());
    }
    /// <summary>
    /// Computes the box each entry is measured in. Under a layout, the area is sized to the
    /// layout's fractions of the plot (for example, 0.25 of a 400-wide plot gives 100), and the
    /// same size is returned. Otherwise the host bounds are halved in width for left or right
    /// positions and in height for any other position.
    /// </summary>
    private ClipRegion GetMeasureBounds(ChartAreaLayout area, CellFormat2 layout, ClipRegion plotBounds, bool isVertical) {
        ClipRegion bounds = ResolveHost().GetBounds();

        if (layout != null) {
            double size;

            area.SetWidth(size = layout.GetOffsetX().Value * plotBounds.GetWidth());
            bounds.SetWidth(size);
            area.SetHeight(size = layout.GetOffsetY().Value * plotBounds.GetHeight());
            bounds.SetHeight(size);
        } else {
            if (isVertical)
                bounds.SetWidth(bounds.GetWidth() / 2);
            else
                bounds.SetHeight(bounds.GetHeight() / 2);
        }

        return bounds;
    }
    /// <summary>
    /// Lays out each entry, then aligns them: the widest MajorLine is added to the widest remaining
    /// width, and each entry is widened by the difference between that widest MajorLine and its
    /// own. For example, a 50-wide entry with MajorLine 10 and a 40-wide entry with MajorLine 14
    /// give a maxSize width of 40 + 14 = 54, and entry widths of 54 and 40. The method returns the
    /// number of entries.
    /// </summary>
    private int MeasureEntries(AxisScale[] entries, ClipRegion bounds, out ImageSize maxSize) {
        int count;
        ChartContext2 entryContext;
        ChartRenderer renderer;
        ImageSize lineSize;

        count = 0;
        maxSize = default(ImageSize);
        lineSize = default(ImageSize);
        entryContext = new ChartContext2(ResolveHost().GetRoot(), bounds, null);
        renderer = new ChartRenderer(entryContext);

        foreach (AxisScale entry in entries) {
            entryContext.SetElement(entry);

            renderer.LayoutElements();

            lineSize.SetWidth(System.Math.Max(entry.MajorLine.GetWidth(), lineSize.GetWidth()));
            lineSize.SetHeight(System.Math.Max(entry.MajorLine.GetHeight(), lineSize.GetHeight()));
            maxSize.SetWidth(System.Math.Max(entry.GetWidth() - entry.MajorLine.GetWidth(), maxSize.GetWidth()));
            maxSize.SetHeight(System.Math.Max(entry.GetHeight(), maxSize.GetHeight()));

            count += 1;
        }

        maxSize.SetWidth(maxSize.GetWidth() + lineSize.GetWidth());

        foreach (AxisScale entry in entries) {
            entry.SetWidth(entry.GetWidth() + (lineSize.GetWidth() - entry.MajorLine.GetWidth()));
            entry.MajorLine = lineSize;
        }

        return count;
    }
    /// <summary>
    /// For Pie, PieOfPie and Doughnut charts, only positions below the first series' count are kept
    /// (there is no limit without a series), hidden points are dropped, and entries sharing a Name
    /// collapse to the first one. Other chart types keep each entry whose owner is not hidden.
    /// </summary>
    private static AxisScale[] SelectEntries(ChartModel2 model, ChartAreaLayout area) {
        var chartType = model.chart.GetChartType();
        if (chartType == ChartType2.Pie || chartType == ChartType2.PieOfPie || chartType == ChartType2.Doughnut) {
            var filter = new IndexFilter();
            LabelSet firstSet = System.Linq.Enumerable.FirstOrDefault(model.chart.GetSeries());
            filter.limit = firstSet != null ? firstSet.GetCount() : int.MaxValue;

            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.GroupBy(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(area.entries, (AxisScale scale, int position) => System.Tuple.Create(scale, position)), filter.IsWithinLimit), pair => pair.Item1), scale => scale.Name), group => System.Linq.Enumerable.First(group)));
        } else {
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(area.entries, (AxisScale scale) => !scale.Owner.options.IsHidden()));
        }
    }


    #region Nested Types
    private sealed class IndexFilter {
        public int limit;


        /// <summary>
        /// The position test runs first, so the owner's point options are indexed only for
        /// positions below the limit.
        /// </summary>
        public bool IsWithinLimit(System.Tuple<AxisScale, int> pair) {
            return pair.Item2 < this.limit && !pair.Item1.Owner.options.GetPointOptions()[pair.Item2].IsHidden();
        }
    }
    #endregion
}
