internal sealed partial class SeriesLayoutEngine : LayoutEngineBase<GridElement, LayoutResult, PlacementState> {
    public SeriesLayoutEngine() {
    }
    /// <summary>
    /// Default options are non-floating, not kept together, with zero space before and after;
    /// ComputeLayout sets keep-together and bounds on its own result options.
    /// </summary>
    public override LayoutOptions CreateOptions() {
        LayoutOptions options = new LayoutOptions();
        options.SetFloating(false);
        options.SetKeepTogether(false);
        options.SetSpaceBefore(0d);
        options.SetSpaceAfter(0d);
        return options;
    }
    /// <summary>
    /// The stored scope goes into every LayoutServices that ComputeLayout and Arrange build, so it
    /// must be set before either runs.
    /// </summary>
    protected override void SetContext(LayoutScope scope) {
        currentScope = scope;
    }
    protected override void SetFallbackContext(LayoutScope scope, LayoutScope overrideScope) {
        // A non-null override scope wins; otherwise the regular scope is used.
        currentScope = overrideScope ?? scope;
    }
    public override void ComputeLayout(LayoutBox bounds, PlacementState state) {
        // The static overload does the work, and its result is stored for Arrange to read.
        SetResult(ComputeLayout(Source(), bounds, AtPageStart, state, new LayoutServices(Document(), this.Settings(), currentScope)));
    }
    public override void Arrange(LayoutContext context) {
        // Drawing is skipped only when every placed row passes the first row check and some
        // repeated row passes the second; otherwise the grid is written at the result's left, top
        // and width.
        if (System.Linq.Enumerable.All<LabelNode>(Result().State().Grid().Rows(), DelegateCache.RowFirstCheck ?? (DelegateCache.RowFirstCheck = new System.Func<LabelNode, bool>(DelegateCache.Instance.FirstCheck)))) {
            if (System.Linq.Enumerable.Any<LabelNode>(Result().RepeatedRows().Rows(), DelegateCache.RowSecondCheck ?? (DelegateCache.RowSecondCheck = new System.Func<LabelNode, bool>(DelegateCache.Instance.SecondCheck)))) {
                return;
            }
        }
        LayoutWriter.Write(context, Result().State().Grid(), Result().Options().Bounds().X(), Result().Options().Bounds().Y(), Result().Options().Bounds().Width(), new LayoutServices(Document(), this.Settings(), currentScope));
    }
    private static LayoutResult ComputeLayout(GridElement table, LayoutBox bounds, bool atPageStart, PlacementState state, LayoutServices services) {
        // Captured before state may be replaced, this row anchors the mapping from placed rows
        // back to table rows below.
        LabelNode firstRow = state?.NextRow() ?? System.Linq.Enumerable.First<LabelNode>(table.Rows());
        // A null state marks the first piece, so column widths and the end-mark height are
        // measured only once per table.
        if (state == null) {
            double minWidth, maxWidth;
            ComputeColumnWidths(table, bounds.Width(), services, out minWidth, out maxWidth);
            table.SetEndMarkHeight(MeasureEndMarkHeight(table, services));
            state = new PlacementState(minWidth, maxWidth, table);
        }
        PlacementState placed = PlaceRows(state, bounds.Height(), true, atPageStart, services);
        GridModel grid = placed.Grid();
        grid.SetFinished(true);
        // The owner's container is cast to IIndentSource, and the cast throws if the container
        // does not implement it.
        double offset = HorizontalOffset(grid, bounds.X(), bounds.Width(), UsesLegacyIndent((IIndentSource)table.Owner().Container()));
        if (table.RowHeightsCallback() != null) {
            // Placed row i maps to table row start + i; if this piece begins at table row 5,
            // placed row 0 writes its height to table row 5.
            int start = table.Rows().IndexOf(firstRow);
            for (int index = 0; index < grid.Rows().Count; index++) {
                table.Rows()[index + start].SetHeight(grid.Rows()[index].Height());
            }
            // The full height array is reported only once placement is complete, so the callback
            // sees every row's content height.
            if (placed.IsComplete()) {
                double[] heights = new double[table.Rows().Count];
                for (int index = 0; index < table.Rows().Count; index++) {
                    heights[index] = table.Rows()[index].ContentHeight();
                }
                table.RowHeightsCallback().Invoke(heights);
            }
        }
        LayoutResult result = new LayoutResult(placed);
        // An empty grid is never kept together. Otherwise keep-together holds if all rows pass the
        // third check, or if the first row passing the fourth check has keep-with-next; First
        // throws if no row passes it.
        result.Options().SetKeepTogether(!grid.IsEmpty() && (System.Linq.Enumerable.All<LabelNode>(grid.Rows(), DelegateCache.RowThirdCheck ?? (DelegateCache.RowThirdCheck = new System.Func<LabelNode, bool>(DelegateCache.Instance.ThirdCheck))) || System.Linq.Enumerable.First<LabelNode>(grid.Rows(), DelegateCache.RowFourthCheck ?? (DelegateCache.RowFourthCheck = new System.Func<LabelNode, bool>(DelegateCache.Instance.FourthCheck))).Format().KeepWithNext()));
        // Height is 0 when no rows were placed, x comes from the alignment offset and width from
        // the grid.
        result.Options().SetBounds(new LayoutRect(offset, bounds.Y(), grid.Width(), !System.Linq.Enumerable.Any<LabelNode>(grid.Rows()) ? 0d : grid.Height()));
        return result;
    }
    /// <summary>
    /// Appends rows to a new writer until a row does not fit, a break-before row appears mid-piece,
    /// a stopping row is handled, the table ends, or the remaining height drops to zero. Returns a
    /// state holding the resume row, the end, overflow and stopped-inside flags, and the writer.
    /// </summary>
    private static PlacementState PlaceRows(PlacementState state, double availableHeight, bool repeatHeaders, bool atPageStart, LayoutServices services) {
        LengthState lengths = new LengthState();
        lengths.Remaining = availableHeight;
        // A state with no next row is the first piece of the table.
        bool isStart = state.NextRow() == null;
        bool reachedEnd = false;
        bool overflowed = false;
        bool stoppedInside = false;
        bool wasAtPageStart = atPageStart;
        lengths.Writer = new LayoutWriter(state.Table());
        LabelNode row = isStart ? System.Linq.Enumerable.First<LabelNode>(state.Table().Rows()) : state.NextRow();
        // The grid's top padding is reserved before any row is placed.
        lengths.Remaining = lengths.Remaining - lengths.Writer.Padding(BoxSide.Top);
        ResolveContext resolver = services.Resolver().Context();
        // The marker's offset can grow while cells are laid out, and that growth between rows is
        // taken from the remaining height.
        PositionMarker marker = resolver.Find(resolver.Current());
        double previousOffset = marker == null ? 0d : marker.Offset();
        // Oversized content is checked only on the first piece, against the full available height.
        bool hasOversized = isStart && HasOversizedContent(row, availableHeight, services);
        while (true) {
            CandidateState candidate = new CandidateState();
            // Every candidate shares one LengthState, so the remaining height and the writer carry
            // across rows while each row gets fresh flags.
            candidate.Lengths = lengths;
            candidate.Row = candidate.Lengths.Writer.Append(row);
            // Header repetition is weighed only for the first placed row. A header row cancels it;
            // otherwise the stored header height is reserved, and if it does not fit, repetition
            // is dropped for this piece.
            if (repeatHeaders && candidate.Row.IsFirst()) {
                if (candidate.Row.Format().IsHeader()) {
                    repeatHeaders = false;
                } else {
                    if (state.PendingHeaders().Count <= 0) {
                        repeatHeaders = false;
                    }
                    double headerHeight = state.HeaderHeight();
                    if (candidate.Lengths.Writer.HasCellSpacing()) {
                        // With spacing 4 and a row top spacing of 1, 3 is added; a top spacing of
                        // 6 adds nothing because of the Max with 0.
                        headerHeight += System.Math.Max(state.CellSpacing() - candidate.Row.TopSpacing(), 0d);
                    }
                    if (headerHeight >= candidate.Lengths.Remaining) {
                        repeatHeaders = false;
                    } else {
                        candidate.Lengths.Remaining = candidate.Lengths.Remaining - headerHeight;
                    }
                }
            }
            // This first test uses the row's height before cell layout, and TryFitRow removes the
            // row itself on failure, so no RemoveLast follows.
            if (!TryFitRow(candidate.Row, candidate.Lengths.Remaining, state.StartsPage(), atPageStart)) {
                overflowed = true;
                break;
            }
            // A break-before row stays only as the first row of a piece that starts a page or sits
            // at page start; otherwise it is taken out and placement stops.
            if (row.Format().BreakBefore()) {
                if (!candidate.Row.IsFirst() || !state.StartsPage() && !atPageStart) {
                    overflowed = true;
                    candidate.Lengths.Writer.RemoveLast();
                    break;
                }
            }
            candidate.NeedsRelayout = false;
            // A row stops placement after itself when it cannot split, or when the table keeps its
            // first row and this is the page start.
            candidate.StopsAfter = candidate.Row.Format().CantSplit() || atPageStart && state.Table().KeepFirstRow();
            // Both delegates are bound to this candidate, so any candidate field they read must be
            // set before LayoutCells runs.
            System.Func<Fragment, bool> skip = new System.Func<Fragment, bool>(candidate.ShouldSkip);
            candidate.HeightFunc = new System.Func<Fragment, double>(candidate.AvailableHeight);
            LayoutCells(row, candidate.Row, state.LastRow(), state.IsContinuation(), atPageStart, services, skip, candidate.HeightFunc);
            // The extra height is how far the marker moved during this row's layout, and it is
            // null when there is no marker.
            candidate.ExtraHeight = marker == null ? default(System.Nullable<double>) : new System.Nullable<double>(marker.Offset() - previousOffset);
            // A null extra height compares false, so only a marker that moved triggers a second
            // layout with the adjusted height while the marker is flagged as adjusting.
            if (candidate.ExtraHeight > 0d) {
                marker.SetAdjusting(true);
                LayoutCells(row, candidate.Row, state.LastRow(), state.IsContinuation(), atPageStart, services, skip, new System.Func<Fragment, double>(candidate.AdjustedHeight));
                marker.SetAdjusting(false);
            }
            // The height is read after cell layout, so it reflects the laid-out content.
            double rowHeight = candidate.Row.Height();
            if (candidate.StopsAfter) {
                // For a stopping row, the row is withdrawn when a cell passes the first check and
                // all cells chosen by the second check pass the third. A splittable row whose
                // chosen cells all pass the sixth check must still fit at its measured height.
                // Otherwise the loop ends with stoppedInside set.
                if (System.Linq.Enumerable.Any<Fragment>(candidate.Row.Cells(), DelegateCache.CellFirstCheck ?? (DelegateCache.CellFirstCheck = new System.Func<Fragment, bool>(DelegateCache.Instance.FirstCheck)))) {
                    if (System.Linq.Enumerable.All<Fragment>(System.Linq.Enumerable.Where<Fragment>(candidate.Row.Cells(), DelegateCache.CellSecondCheck ?? (DelegateCache.CellSecondCheck = new System.Func<Fragment, bool>(DelegateCache.Instance.SecondCheck))), DelegateCache.CellThirdCheck ?? (DelegateCache.CellThirdCheck = new System.Func<Fragment, bool>(DelegateCache.Instance.ThirdCheck)))) {
                        overflowed = true;
                        candidate.Lengths.Writer.RemoveLast();
                        break;
                    }
                    if (!candidate.Row.Format().CantSplit()) {
                        if (System.Linq.Enumerable.All<Fragment>(System.Linq.Enumerable.Where<Fragment>(candidate.Row.Cells(), DelegateCache.CellFourthCheck ?? (DelegateCache.CellFourthCheck = new System.Func<Fragment, bool>(DelegateCache.Instance.FourthCheck))), DelegateCache.CellSixthCheck ?? (DelegateCache.CellSixthCheck = new System.Func<Fragment, bool>(DelegateCache.Instance.SixthCheck))) && !TryFitRow(candidate.Row, candidate.Lengths.Remaining, state.StartsPage(), atPageStart, rowHeight)) {
                            overflowed = true;
                            break;
                        }
                    }
                    stoppedInside = true;
                    break;
                }
            } else if (isStart) {
                // On the first piece, a non-stopping row must fit by a plain height comparison
                // with no exact-height fallback, and a miss removes it here.
                if (!FitsHeight(candidate.Row, candidate.Lengths.Remaining, rowHeight)) {
                    overflowed = true;
                    candidate.Lengths.Writer.RemoveLast();
                    break;
                }
            } else if (!TryFitRow(candidate.Row, candidate.Lengths.Remaining, state.StartsPage(), atPageStart, rowHeight)) {
                overflowed = true;
                break;
            }
            if (!candidate.Row.IsFirst()) {
                // The previously placed row is marked as joined to this one.
                candidate.Row.Previous().SetJoined(true);
            }
            // NeedsRelayout was reset above, so it can only be true if candidate's delegates set
            // it during LayoutCells.
            if (candidate.NeedsRelayout) {
                LayoutCells(row, candidate.Row, state.LastRow(), state.IsContinuation(), atPageStart, services, DelegateCache.CellFifthCheck ?? (DelegateCache.CellFifthCheck = new System.Func<Fragment, bool>(DelegateCache.Instance.FifthCheck)), new System.Func<Fragment, double>(candidate.RelayoutHeight));
            }
            // Reaching the last table row ends the loop with reachedEnd set and row left on that
            // last row.
            if (row.IsLast()) {
                reachedEnd = true;
                break;
            }
            // Row advances before heights are subtracted, so an exit on exhausted height leaves
            // row at the next unplaced row.
            row = row.Next();
            if (marker != null) {
                // If the marker offset went from 100 to 110, another 10 is taken from the
                // remaining height on top of the row's height.
                double shift = marker.Offset() - previousOffset;
                if (shift > 0d) {
                    candidate.Lengths.Remaining = candidate.Lengths.Remaining - shift;
                }
                previousOffset = marker.Offset();
            }
            candidate.Lengths.Remaining = candidate.Lengths.Remaining - rowHeight;
            // Zero or negative remaining height ends the piece before the next row is tried.
            if (candidate.Lengths.Remaining <= 0d) {
                break;
            }
            // Only the first row of a piece is treated as being at page start.
            atPageStart = false;
        }
        if (!System.Linq.Enumerable.Any<LabelNode>(lengths.Writer.Rows())) {
            // If nothing fit while headers were being repeated, the call retries once without
            // repetition, freeing the reserved header height; passing false ends the recursion.
            if (repeatHeaders && state.PendingHeaders().Count > 0) {
                return PlaceRows(state, availableHeight, false, atPageStart, services);
            }
        } else {
            OverflowState overflow = new OverflowState();
            // The source row for the final cell layout is the last placed row: the previous one
            // when the loop ended on an unplaced row after overflow or exhausted height, else row
            // itself.
            FinishCells(!row.IsFirst() && (overflowed || lengths.Remaining <= 0d) ? row.Previous() : row, System.Linq.Enumerable.Last<LabelNode>(lengths.Writer.Rows()), state.LastRow(), state.IsContinuation(), services);
            // Rows passing the sixth check are collected before trimming and are added to the
            // pending headers at the end.
            overflow.Pending = new System.Collections.Generic.List<LabelNode>(System.Linq.Enumerable.Where<LabelNode>(lengths.Writer.Rows(), DelegateCache.RowSixthCheck ?? (DelegateCache.RowSixthCheck = new System.Func<LabelNode, bool>(DelegateCache.Instance.SixthCheck))));
            if (!reachedEnd && System.Linq.Enumerable.Any<LabelNode>(lengths.Writer.Rows(), new System.Func<LabelNode, bool>(overflow.IsPending))) {
                // When the table continues and a pending row was placed, trailing keep-with-next
                // rows whose first cell has offset 0 are dropped to move with their next row. A
                // lone row at page start is kept, so the move cannot repeat forever.
                while (lengths.Writer.Rows().Count > 0 && (System.Linq.Enumerable.Last<LabelNode>(lengths.Writer.Rows()).Format().KeepWithNext() && (System.Linq.Enumerable.First<Fragment>(System.Linq.Enumerable.Last<LabelNode>(lengths.Writer.Rows()).Cells()).RowOffset() == 0 && (lengths.Writer.Rows().Count > 1 || !wasAtPageStart)))) {
                    lengths.Writer.RemoveLast();
                    // After a stop inside a row, row already is the removed row; otherwise it
                    // steps back. stoppedInside is cleared after the first removal.
                    if (!stoppedInside) {
                        row = row.Previous();
                    }
                    overflowed = true;
                    stoppedInside = false;
                }
            }
            if (repeatHeaders) {
                // With cell spacing, the first placed row's joined flag is cleared before the
                // pending header rows are inserted.
                if (lengths.Writer.HasCellSpacing()) {
                    System.Linq.Enumerable.First<LabelNode>(lengths.Writer.Rows()).SetJoined(false);
                }
                lengths.Writer.InsertRows(state.PendingHeaders());
            }
            // Headers are added after insertion, so rows gathered on this piece repeat only on
            // later pieces.
            state.PendingHeaders().AddRange(overflow.Pending);
        }
        // When nothing was placed, the previous last row is carried forward.
        return new PlacementState(state, isStart, reachedEnd, !System.Linq.Enumerable.Any<LabelNode>(lengths.Writer.Rows()) ? state.LastRow() : System.Linq.Enumerable.Last<LabelNode>(lengths.Writer.Rows()), row, overflowed, stoppedInside, hasOversized, lengths.Writer);
    }
    private static bool FitsHeight(LabelNode row, double remaining, double height) {
        // Bottom padding counts against the remaining height, and there is no exact-height
        // fallback.
        return remaining - row.Grid().Padding(BoxSide.Bottom) >= height;
    }
    /// <summary>
    /// A first row that misses on a page-starting piece is forced to an exact height filling the
    /// space left: remaining 100, bottom padding 5 and outer height 15 give 80. If that is not
    /// positive, the row is removed from the grid and false returned.
    /// </summary>
    private static bool TryFitRow(LabelNode row, double remaining, bool startsPage, bool atPageStart, double height) {
        GridModel grid = row.Grid();
        if (remaining - grid.Padding(BoxSide.Bottom) < height) {
            if (row.IsFirst() && startsPage | atPageStart) {
                double exactHeight = remaining - grid.Padding(BoxSide.Bottom) - row.OuterHeight();
                if (exactHeight > 0d) {
                    row.SetFormat(row.Format().WithHeight(new HeightValue(exactHeight, HeightRule.Exact)));
                    return true;
                }
            }
            grid.RemoveLast();
            return false;
        }
        return true;
    }
    private static bool TryFitRow(LabelNode row, double remaining, bool startsPage, bool atPageStart) {
        // Uses the row's current height, before its cells are laid out.
        return TryFitRow(row, remaining, startsPage, atPageStart, row.Height());
    }
    /// <summary>
    /// True when any horizontal-text cell, measured at its width, has a first line whose extent
    /// length exceeds the whole available height.
    /// </summary>
    private static bool HasOversizedContent(LabelNode row, double availableHeight, LayoutServices services) {
        foreach (Fragment cell in row.Cells()) {
            if (cell.Content()?.Items() != null && cell.Format().TextFlow() == TextFlow.Horizontal) {
                LayoutPart[] parts = services.Measure(cell.Content().Items(), cell.Width(), null);
                if (parts.Length != 0) {
                    TextPart text = parts[0] as TextPart;
                    if (text != null && text.Lines().Count() > 0) {
                        if (text.Lines().Item(0).Extent.Length() > availableHeight) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Continuation positions (a negative index, or index 0 of a continued piece) resume the
    /// previous piece's layout in the same column, and an empty previous layout yields Empty. Other
    /// cells are measured from the origin cell's content.
    /// </summary>
    private static ItemLayoutResult LayoutCell(Fragment origin, Fragment cell, double availableHeight, LabelNode lastRow, bool isContinuation, bool mustPlace, LayoutServices services) {
        LabelNode startRow = cell.Grid().Rows()[cell.Row().Index() + cell.RowOffset()];
        double left = cell.Padding(BoxSide.Left);
        double right = cell.Padding(BoxSide.Right);
        // The width excludes horizontal padding and is clamped at 0.
        Size2 size = new Size2(System.Math.Max(cell.Width() - (left + right), 0d), availableHeight);
        FloatScope scope;
        // A float scope is built only when the origin content has floats, and it is seeded with
        // the services' float list.
        if (!origin.Origin().Content().HasFloats()) {
            scope = null;
        } else {
            scope = new FloatScope(size.Width(), left, right);
            scope.SetFloats(services.Floats());
        }
        int rowIndex = startRow.Index() + origin.RowOffset();
        if (rowIndex < 0 || rowIndex == 0 & isContinuation) {
            ContentLayout previous = lastRow.Cells()[cell.Column().Index()].Origin().Content();
            if (previous.IsEmpty()) {
                return ItemLayoutResult.Empty;
            }
            // The previous content is cast to ItemLayoutResult and measured onward from its stored
            // continuation.
            ItemLayoutResult partial = (ItemLayoutResult)previous;
            cell.SetLayout(cell.Format().CreateLayout(CellLayoutMode.Normal));
            return ItemLayoutResult.Create(partial.Items(), services.Measure(partial.Items(), size, partial.Continuation(), new System.Nullable<bool>(mustPlace), scope), scope);
        }
        Fragment source = origin.Origin();
        CellFormat format = cell.Format();
        if (format.FitText()) {
            // Fit-text cells are measured without bounds, and each part's width is then set to its
            // desired width.
            size = new Size2(double.MaxValue, double.MaxValue);
        }
        if (format.TextFlow() != TextFlow.Horizontal) {
            // Non-horizontal flow swaps the axes: the height becomes the width and the length is
            // unbounded.
            size = new Size2(size.Height(), double.MaxValue);
        }
        if (IsExactHeightSpan(source)) {
            mustPlace = true;
        }
        // Placement is forced for exact-height spans and for non-horizontal text.
        ItemLayoutResult result = ItemLayoutResult.Create(source.Content().Items(), services.Measure(source.Content().Items(), size, null, new System.Nullable<bool>(mustPlace || format.TextFlow() != TextFlow.Horizontal), scope), scope);
        if (format.FitText() && !result.HasNoParts()) {
            foreach (LayoutPart part in result.Parts()) {
                part.Options().Bounds().Width(part.DesiredSize().Width());
            }
        }
        return result;
    }
    /// <summary>
    /// True only for a spanning cell whose covered rows all use the exact height rule and whose
    /// first item is a paragraph headed by a non-floating child. A negative offset is first
    /// resolved to the origin cell.
    /// </summary>
    private static bool IsExactHeightSpan(Fragment cell) {
        if (cell.RowOffset() == 0) {
            return false;
        }
        if (cell.RowOffset() < 0) {
            cell = cell.Origin();
        }
        for (int offset = cell.RowOffset(); offset >= 0; offset--) {
            if (cell.Grid().Rows()[cell.Row().Index() + offset].Format().HeightSpec().Rule() != HeightRule.Exact) {
                return false;
            }
        }
        if (cell.Content().Items().Count == 0) {
            return false;
        }
        Paragraph paragraph = cell.Content().Items().FirstItem as Paragraph;
        if (paragraph == null) {
            return false;
        }
        if (paragraph.Children().Count() != 0) {
            ChildItem child = paragraph.Children().Head as ChildItem;
            if (child != null && !child.IsFloating()) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// For each source cell, the target in the placed grid is found and its row span reset. Skipped
    /// cells get a span reset only when they have null items, a positive span and offset 0.
    /// </summary>
    private static void LayoutCells(LabelNode sourceRow, LabelNode placedRow, LabelNode lastRow, bool isContinuation, bool mustPlace, LayoutServices services, System.Func<Fragment, bool> skip, System.Func<Fragment, double> heightFor) {
        Fragment target;
        int back;
        GridModel grid = placedRow.Grid();
        foreach (Fragment cell in sourceRow.Cells()) {
            if (skip.Invoke(cell)) {
                if (cell.Content().Items() == null && cell.RowSpan() > 0 && cell.RowOffset() == 0) {
                    // A placed row index of 1 with offset -3 gives a back of 1, so the target sits
                    // in row 0, never before it.
                    back = System.Math.Min(placedRow.Index(), cell.RowOffset() > 0 ? 0 : -cell.RowOffset());
                    target = grid[placedRow.Index() - back, cell.Column().Index()];
                    grid.SetRowSpan(target, cell.Origin().RowSpan(), back);
                }
            } else {
                back = System.Math.Min(placedRow.Index(), cell.RowOffset() > 0 ? 0 : -cell.RowOffset());
                target = grid[placedRow.Index() - back, cell.Column().Index()];
                grid.SetRowSpan(target, cell.Origin().RowSpan(), back);
                // Anchored floats leave the shared float list before the cell is laid out, and are
                // added back flagged as moved afterwards.
                if (target.Content().HasFloats() && services.Floats() != null) {
                    foreach (FloatItem item in ((FloatingContent)target.Content()).Anchors().Items()) {
                        if (item.IsAnchored()) {
                            services.Floats().Items().Remove(item);
                        }
                    }
                }
                // heightFor sets the height offered to each target cell.
                target.SetLayout(LayoutCell(cell, target, heightFor.Invoke(target), lastRow, isContinuation, mustPlace, services));
                if (target.Content().HasFloats() && services.Floats() != null) {
                    foreach (FloatItem item in ((FloatingContent)target.Content()).Anchors().Items()) {
                        if (item.IsAnchored()) {
                            item.SetMoved(true);
                            services.Floats().Items().Add(item);
                        }
                    }
                }
            }
        }
    }
    private static void FinishCells(LabelNode sourceRow, LabelNode placedRow, LabelNode lastRow, bool isContinuation, LayoutServices services) {
        SegmentState segment = new SegmentState();
        segment.Row = placedRow;
        // Lays out the last placed row with the seventh check as the skip rule and the segment's
        // height delegate, without forcing placement.
        LayoutCells(sourceRow, segment.Row, lastRow, isContinuation, false, services, DelegateCache.CellSeventhCheck ?? (DelegateCache.CellSeventhCheck = new System.Func<Fragment, bool>(DelegateCache.Instance.SeventhCheck)), new System.Func<Fragment, double>(segment.HeightFor));
    }
    /// <summary>
    /// Measures an empty paragraph in the end-mark format at unbounded width and returns its
    /// height.
    /// </summary>
    private static double MeasureEndMarkHeight(GridElement table, LayoutServices services) {
        ItemList items = new ItemList(table);
        Paragraph paragraph = new Paragraph();
        paragraph.SetFormat(table.EndMarkFormat());
        items.Add(paragraph);
        return ItemLayoutResult.Create(items, services.Measure(items, double.MaxValue, null), null).Height();
    }
    /// <summary>
    /// Fixed-layout tables get width ranges from preferred widths alone, while auto-fit tables use
    /// converterState, which carries the services. The solved widths go to each column and to any
    /// callback.
    /// </summary>
    private static void ComputeColumnWidths(GridElement table, double availableWidth, LayoutServices services, out double minWidth, out double maxWidth) {
        ConverterState converterState = new ConverterState();
        converterState.Services = services;
        System.Converter<Fragment, WidthRange> converter;
        if (!table.Format().AutoFit()) {
            // The default converter is static, created once and then reused.
            converter = DefaultConverterCache.Converter;
            if (converter == null) {
                converter = new System.Converter<Fragment, WidthRange>(DefaultWidthRange);
                DefaultConverterCache.Converter = converter;
            }
        } else {
            converter = new System.Converter<Fragment, WidthRange>(converterState.Measure);
        }
        double width = AvailableWidth(table, availableWidth);
        double[] widths = ColumnWidthSolver.Solve(table, width, converter, out minWidth, out maxWidth);
        for (int column = 0; column < table.Columns().Count; column++) {
            table.Columns()[column].Format().SetWidth(widths[column]);
        }
        table.ColumnWidthsCallback()?.Invoke(widths);
        // Padding of 5 + 5 with an indent of 10 adds 20; a negative indent adds nothing.
        double extra = table.Padding(BoxSide.Left) + table.Padding(BoxSide.Right) + (table.Format().Indent() > 0d ? table.Format().Indent() : 0d);
        minWidth = minWidth + extra;
        maxWidth = maxWidth + extra;
    }
    /// <summary>
    /// Builds a range from the preferred width without measuring content, and an unknown unit
    /// throws.
    /// </summary>
    private static WidthRange DefaultWidthRange(Fragment cell) {
        double padding = cell.Padding(BoxSide.Left) + cell.Padding(BoxSide.Right);
        switch (cell.Format().PreferredWidth().Unit()) {
        case WidthUnit.Percent:
            return WidthRange.FromPercent(padding, 0d, 0d, cell.Format().PreferredWidth().Value());
        case WidthUnit.Absolute:
            return WidthRange.FromFixed(padding, 0d, cell.Format().PreferredWidth().Value());
        case WidthUnit.Auto:
            return new WidthRange(padding, 0d, 0d, double.NaN, true, true);
        default:
            throw new System.NotSupportedException(StringTable.Get(-693283004));
        }
    }
    private static WidthRange MeasureCellWidth(Fragment cell, LayoutServices services) {
        double left = cell.Padding(BoxSide.Left);
        double right = cell.Padding(BoxSide.Right);
        double padding = left + right;
        double minWidth, maxWidth;
        FloatScope scope;
        // Cells with null items return padding-only ranges chosen by the preferred unit.
        if (cell.Content().Items() == null) {
            WidthSpec spec = cell.Format().PreferredWidth();
            switch (spec.Unit()) {
            case WidthUnit.Absolute:
                return new WidthRange(padding, padding, spec.Value(), double.NaN, false, true);
            case WidthUnit.Percent:
                return new WidthRange(padding, padding, padding, spec.Value(), false, true);
            default:
                return new WidthRange(padding, padding, padding, double.NaN, true, false);
            }
        }
        if (cell.Format().TextFlow() == TextFlow.Horizontal) {
            scope = cell.Content().HasFloats() ? new FloatScope(double.MaxValue, left, right) : null;
            bool unused;
            services.MeasureRange(cell.Content().Items(), double.MaxValue, scope, out minWidth, out maxWidth, out unused);
        } else {
            scope = cell.Content().HasFloats() ? new FloatScope(double.MaxValue, left, right) : null;
            minWidth = ItemLayoutResult.Create(cell.Content().Items(), services.Measure(cell.Content().Items(), double.MaxValue, scope), scope).Height();
            scope = cell.Content().HasFloats() ? new FloatScope(cell.Row().Width(), 0d, 0d) : null;
            maxWidth = ItemLayoutResult.Create(cell.Content().Items(), services.Measure(cell.Content().Items(), cell.Row().Width(), scope), scope).Height();
        }
        minWidth += padding;
        maxWidth += padding;
        WidthSpec preferred = cell.Format().PreferredWidth();
        // An absolute preferred width replaces the measured maximum but never drops below the
        // minimum: min 40 with absolute 30 gives max 40.
        maxWidth = System.Math.Max(minWidth, preferred.Unit() != WidthUnit.Absolute ? maxWidth : preferred.Value());
        double percent = preferred.Unit() != WidthUnit.Percent ? double.NaN : preferred.Value();
        if (!cell.Format().WrapText()) {
            // A non-wrapping cell cannot shrink, so its minimum equals its maximum.
            minWidth = maxWidth;
        }
        minWidth = ApplyNestedMinimum(cell, minWidth);
        return new WidthRange(padding, minWidth, maxWidth, percent, preferred.Unit() == WidthUnit.Auto, true);
    }
    /// <summary>
    /// A cell holding exactly one nested grid raises its minimum to that grid's preferred width
    /// value, whatever its unit.
    /// </summary>
    private static double ApplyNestedMinimum(Fragment cell, double minWidth) {
        if (cell.Content().Items().Count == 1) {
            GridElement nested = cell.Content().Items().FirstItem as GridElement;
            if (nested != null) {
                return System.Math.Max(minWidth, nested.Format().PreferredWidth().Value());
            }
        }
        return minWidth;
    }
    /// <summary>
    /// The width is capped by the narrowest section column for a section container, or for a
    /// container whose first paragraph is section bound when the table width is auto. Legacy indent
    /// then adds the side margins; otherwise the side padding is subtracted.
    /// </summary>
    private static double AvailableWidth(GridModel grid, double width) {
        ContainerBase container = grid.Owner().Container();
        SectionElement section = container as SectionElement;
        if (section == null) {
            ContainerElement holder = container as ContainerElement;
            if (holder != null && grid.Format().PreferredWidth().Unit() == WidthUnit.Auto) {
                Paragraph paragraph = holder.Content().FirstItem() as Paragraph;
                if (paragraph != null && paragraph.Format().IsSectionBound()) {
                    section = paragraph.Owner().Container() as SectionElement;
                }
            }
        }
        if (section != null) {
            System.Nullable<double> narrowest = NarrowestColumn(section.Columns());
            // A width of 500 with columns of 300 and 250 becomes 250, and wider columns never
            // widen it.
            if (narrowest.HasValue && narrowest.Value < width) {
                width = narrowest.Value;
            }
        }
        if (UsesLegacyIndent((IIndentSource)container)) {
            width += grid.Margin(BoxSide.Left) + grid.Margin(BoxSide.Right);
        } else {
            width -= grid.Padding(BoxSide.Left) + grid.Padding(BoxSide.Right);
        }
        return width;
    }
    /// <summary>
    /// Returns null when the section has no column list; an empty list yields double.MaxValue,
    /// which is never below the width and so is ignored.
    /// </summary>
    private static System.Nullable<double> NarrowestColumn(ResolveState columns) {
        if (columns.Columns() != null) {
            double narrowest = double.MaxValue;
            foreach (ColumnSpec column in columns.Columns()) {
                if (column.Width() < narrowest) {
                    narrowest = column.Width();
                }
            }
            return new System.Nullable<double>(narrowest);
        }
        return default(System.Nullable<double>);
    }
    /// <summary>
    /// Center and distributed split the spare width evenly (x 0, width 500, grid 300 gives 100).
    /// Left adds the indent, and right puts the grid's edge at x + width. Legacy indent shifts by
    /// margin plus padding, and other alignments throw.
    /// </summary>
    private static double HorizontalOffset(GridModel grid, double x, double width, bool legacyIndent) {
        switch (grid.Format().Alignment()) {
        case GridAlignment.Center:
        case GridAlignment.Distributed:
            return x + (width - grid.Width()) / 2d;
        case GridAlignment.Left:
            if (grid.Format().IsRightToLeft()) {
                return x - (legacyIndent ? grid.Margin(BoxSide.Right) + grid.Padding(BoxSide.Right) : 0d);
            }
            return x + grid.Format().Indent() + (legacyIndent ? -(grid.Margin(BoxSide.Left) + grid.Padding(BoxSide.Left)) : 0d);
        case GridAlignment.Right:
            if (grid.Format().IsRightToLeft()) {
                return x + width - grid.Width() - grid.Format().Indent() - (legacyIndent ? -(grid.Margin(BoxSide.Left) + grid.Padding(BoxSide.Left)) : 0d);
            }
            return x + width - grid.Width() + (legacyIndent ? grid.Margin(BoxSide.Right) + grid.Padding(BoxSide.Right) : 0d);
        default:
            throw new System.NotSupportedException(StringTable.Get(-693283031));
        }
    }
    [System.Serializable]
    private sealed partial class DelegateCache {
        static DelegateCache() {
            // One shared instance supplies the predicate methods that the engine caches as
            // delegates.
            Instance = new DelegateCache();
        }
        public DelegateCache() {
        }
    }
    private sealed partial class SegmentState {
        public SegmentState() {
        }
    }
    private sealed partial class LengthState {
        public LengthState() {
        }
    }
    private sealed partial class ConverterState {
        public ConverterState() {
        }
    }
    private sealed partial class CandidateState {
        public CandidateState() {
        }
    }
    private sealed partial class OverflowState {
        public OverflowState() {
        }
    }
}
