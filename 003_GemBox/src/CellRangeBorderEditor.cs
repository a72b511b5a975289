internal sealed partial class CellRangeBorderEditor : StyleAccessor, IFilterState<StyleOverrides>
{
    /// <summary>
    /// The cells this editor changes. For editors made by ForEdge or ForInside, it is a one-line
    /// strip or a smaller rectangle of the parent's range.
    /// </summary>
    private readonly GemBox.Spreadsheet.CellRange range;
    /// <summary>
    /// The range used to compute merge-aware bounds. It equals range for the public constructor and
    /// is the parent's whole range for edge and inside editors, so merged cells are judged against
    /// the full selection and not just the strip.
    /// </summary>
    private readonly GemBox.Spreadsheet.CellRange boundsRange;
    /// <summary>
    /// The cached merge-aware version of boundsRange, together with checkMerged and targetRange
    /// below. EnsureRanges refreshes all three whenever the sheet's change version moves past
    /// cachedVersion.
    /// </summary>
    private GemBox.Spreadsheet.CellRange effectiveRange;
    private bool checkMerged;
    private GemBox.Spreadsheet.CellRange targetRange;

    /// <summary>
    /// The public entry point uses the range itself as its bounds.
    /// </summary>
    public CellRangeBorderEditor(GemBox.Spreadsheet.CellRange range) : this(range, range)
    {
    }

    /// <summary>
    /// Starts at -1, so the first EnsureRanges call computes the ranges for any sheet version of
    /// zero or more.
    /// </summary>
    private int cachedVersion = -1;

    /// <summary>
    /// Used by ForEdge and ForInside to pair a sub-range with the parent range as bounds.
    /// </summary>
    private CellRangeBorderEditor(GemBox.Spreadsheet.CellRange range, GemBox.Spreadsheet.CellRange boundsRange)
    {
        this.range = range;
        this.boundsRange = boundsRange;
    }

    protected override GemBox.Spreadsheet.CellStyleCollection GetCellStyles()
    {
        // Styles come from the collection two Parent levels above the range.
        return range.Parent.Parent.Styles;
    }

    protected override IFilterState<StyleOverrides> GetFormatStore()
    {
        // The editor acts as its own format store. Its explicit IFilterState members throw if
        // called.
        return this;
    }

    /// <summary>
    /// Lazily yields every target a style change must touch, after refreshing the cached ranges.
    /// There are three layouts: whole columns selected, whole rows selected, or a plain block. Each
    /// consumer (ForEachTarget, FirstCell, GetCommonValue) restarts the enumeration, so ranges are
    /// rechecked against the sheet version each time.
    /// </summary>
    private System.Collections.Generic.IEnumerable<ICellTarget> EnumerateTargets()
    {
        EnsureRanges();

        // No merge-aware bounds could be found, so nothing is yielded and every setter becomes a
        // no-op.
        if (effectiveRange == null || targetRange == null)
        {
            yield break;
        }

        bool spansAllRows = range.SpansAllRows();
        bool spansAllColumns = range.SpansAllColumns();

        // With all rows selected, column targets come first. Then, per row, cells that need their
        // own target are chosen by whether the row carries its own style.
        if (spansAllRows)
        {
            foreach (GemBox.Spreadsheet.ExcelColumn column in EnumerateColumns(true, targetRange))
            {
                yield return column.GetCellTarget();
            }

            foreach (GemBox.Spreadsheet.ExcelRow row in EnumerateRows(false, targetRange))
            {
                // A row without its own style contributes only allocated cells that already hold a
                // style value, with merged areas leaving effectiveRange skipped.
                if (!row.HasOwnStyle())
                {
                    foreach (GemBox.Spreadsheet.ExcelCell cell in EnumerateCells(false, row, targetRange, effectiveRange, checkMerged))
                    {
                        yield return cell.GetCellTarget();
                    }
                }
                else if (spansAllColumns)
                {
                    yield return row.GetCellTarget();

                    foreach (GemBox.Spreadsheet.ExcelCell cell in EnumerateCells(false, row, targetRange, effectiveRange, checkMerged))
                    {
                        yield return cell.GetCellTarget();
                    }
                }
                else
                {
                    foreach (GemBox.Spreadsheet.ExcelCell cell in EnumerateCells(true, row, targetRange, effectiveRange, checkMerged))
                    {
                        yield return cell.GetCellTarget();
                    }
                }
            }
        }
        else if (spansAllColumns)
        {
            // With all columns selected but not all rows, each row is handled in three steps:
            // cells in styled columns that have no style of their own, then the row target, then
            // the row's styled cells.
            foreach (GemBox.Spreadsheet.ExcelRow row in EnumerateRows(true, targetRange))
            {
                foreach (GemBox.Spreadsheet.ExcelColumn column in EnumerateColumns(false, targetRange))
                {
                    // Only columns with their own style can hold a value that a bare cell would
                    // otherwise show, so other columns are skipped.
                    if (!column.HasOwnStyle())
                    {
                        continue;
                    }

                    GemBox.Spreadsheet.ExcelCell cell = row.Cells[column.Index];

                    // Cells with a style value are left to the EnumerateCells loop after the row
                    // target, so no cell is yielded twice.
                    if (cell.GetStyleHolder().GetValue() != null)
                    {
                        continue;
                    }

                    if (checkMerged)
                    {
                        GemBox.Spreadsheet.CellRange merged = cell.MergedRange;

                        // A merged area reaching outside effectiveRange is not touched.
                        if (merged != null && !effectiveRange.Contains(merged))
                        {
                            continue;
                        }
                    }

                    yield return cell.GetCellTarget();
                }

                yield return row.GetCellTarget();

                foreach (GemBox.Spreadsheet.ExcelCell cell in EnumerateCells(false, row, targetRange, effectiveRange, checkMerged))
                {
                    yield return cell.GetCellTarget();
                }
            }
        }
        else
        {
            // A plain block: every cell in the target columns of each row is visited, with merged
            // areas that leave effectiveRange skipped.
            foreach (GemBox.Spreadsheet.ExcelRow row in EnumerateRows(true, targetRange))
            {
                foreach (GemBox.Spreadsheet.ExcelCell cell in EnumerateCells(true, row, targetRange, effectiveRange, checkMerged))
                {
                    yield return cell.GetCellTarget();
                }
            }
        }
    }

    /// <summary>
    /// Recomputes effectiveRange, checkMerged and targetRange only when the sheet's change version
    /// is newer than the cached one. It picks a strategy by comparing the merged-range count with
    /// twice the bounds' perimeter terms. For example, bounds with Width 4 and Height 10 give a
    /// threshold of 28: 27 merged ranges use the scan path, and 28 use the lookup path.
    /// </summary>
    private void EnsureRanges()
    {
        int version = range.Parent.GetChangeVersion();

        if (cachedVersion < version)
        {
            if (range.Parent.GetMergedCells().GetRanges().Count < 2 * (boundsRange.Width + boundsRange.Height))
            {
                UpdateRangesByScan();
            }
            else
            {
                UpdateRangesByLookup();
            }

            // Recorded after the update, so repeated enumerations within one edit reuse the same
            // ranges.
            cachedVersion = version;
        }
    }

    private void UpdateRangesByScan()
    {
        // checkMerged is set only when the merge-aware range actually contains merged cells,
        // letting EnumerateCells skip the per-cell MergedRange lookup otherwise. targetRange is
        // this editor's range clipped to those bounds.
        effectiveRange = boundsRange.GetMergeAwareRange();

        if (effectiveRange != null)
        {
            checkMerged = effectiveRange.ContainsMergedCells();
            targetRange = range.Intersect(effectiveRange);
        }
        else
        {
            // With no bounds, targetRange stays null, so EnumerateTargets yields nothing.
            checkMerged = true;
            targetRange = null;
        }
    }

    private void UpdateRangesByLookup()
    {
        // The out overload reports checkMerged directly instead of a separate ContainsMergedCells
        // call.
        effectiveRange = boundsRange.GetMergeAwareRange(out checkMerged);
        targetRange = effectiveRange != null ? range.Intersect(effectiveRange) : null;
    }

    /// <summary>
    /// Builds an editor over one outer side of the range, keeping this range as bounds for merge
    /// checks.
    /// </summary>
    private CellRangeBorderEditor ForEdge(GemBox.Spreadsheet.IndividualBorder border)
    {
        return new CellRangeBorderEditor(GetEdgeRange(range, border), range);
    }

    /// <summary>
    /// Returns the first or last column or row of the range. For example, rows 2–5 and columns 1–3
    /// with Left give rows 2–5, column 1. A range only one column wide is returned whole for Left
    /// and Right, and one only one row high is returned whole for Top and Bottom. Unknown values
    /// also return the whole range.
    /// </summary>
    private static GemBox.Spreadsheet.CellRange GetEdgeRange(GemBox.Spreadsheet.CellRange cells, GemBox.Spreadsheet.IndividualBorder border)
    {
        switch (border)
        {
            case GemBox.Spreadsheet.IndividualBorder.Left:

                if (cells.FirstColumnIndex != cells.LastColumnIndex)
                {
                    return new GemBox.Spreadsheet.CellRange(cells.Parent, cells.FirstRowIndex, cells.FirstColumnIndex, cells.LastRowIndex, cells.FirstColumnIndex);
                }

                return cells;

            case GemBox.Spreadsheet.IndividualBorder.Right:

                if (cells.FirstColumnIndex != cells.LastColumnIndex)
                {
                    return new GemBox.Spreadsheet.CellRange(cells.Parent, cells.FirstRowIndex, cells.LastColumnIndex, cells.LastRowIndex, cells.LastColumnIndex);
                }

                return cells;

            case GemBox.Spreadsheet.IndividualBorder.Top:

                if (cells.FirstRowIndex != cells.LastRowIndex)
                {
                    return new GemBox.Spreadsheet.CellRange(cells.Parent, cells.FirstRowIndex, cells.FirstColumnIndex, cells.FirstRowIndex, cells.LastColumnIndex);
                }

                return cells;

            case GemBox.Spreadsheet.IndividualBorder.Bottom:

                if (cells.FirstRowIndex != cells.LastRowIndex)
                {
                    return new GemBox.Spreadsheet.CellRange(cells.Parent, cells.LastRowIndex, cells.FirstColumnIndex, cells.LastRowIndex, cells.LastColumnIndex);
                }

                return cells;

            default:
                return cells;
        }
    }

    /// <summary>
    /// Returns null when the range has no interior line for that side, so callers must null-check
    /// before enumerating.
    /// </summary>
    private CellRangeBorderEditor ForInside(GemBox.Spreadsheet.IndividualBorder border)
    {
        GemBox.Spreadsheet.CellRange inside = GetInsideRange(range, border);

        if (!(inside != null))
        {
            return null;
        }

        return new CellRangeBorderEditor(inside, range);
    }

    /// <summary>
    /// Drops the outer line on the given side, leaving the cells whose border on that side faces
    /// another cell of the range. For example, columns 1–3 with Left give columns 2–3, and with
    /// Right give columns 1–2. A single column (Left/Right), a single row (Top/Bottom) or an
    /// unknown value gives null.
    /// </summary>
    private static GemBox.Spreadsheet.CellRange GetInsideRange(GemBox.Spreadsheet.CellRange cells, GemBox.Spreadsheet.IndividualBorder border)
    {
        switch (border)
        {
            case GemBox.Spreadsheet.IndividualBorder.Left:

                if (cells.FirstColumnIndex != cells.LastColumnIndex)
                {
                    return new GemBox.Spreadsheet.CellRange(cells.Parent, cells.FirstRowIndex, cells.FirstColumnIndex + 1, cells.LastRowIndex, cells.LastColumnIndex);
                }

                return null;

            case GemBox.Spreadsheet.IndividualBorder.Right:

                if (cells.FirstColumnIndex != cells.LastColumnIndex)
                {
                    return new GemBox.Spreadsheet.CellRange(cells.Parent, cells.FirstRowIndex, cells.FirstColumnIndex, cells.LastRowIndex, cells.LastColumnIndex - 1);
                }

                return null;

            case GemBox.Spreadsheet.IndividualBorder.Top:

                if (cells.FirstRowIndex != cells.LastRowIndex)
                {
                    return new GemBox.Spreadsheet.CellRange(cells.Parent, cells.FirstRowIndex + 1, cells.FirstColumnIndex, cells.LastRowIndex, cells.LastColumnIndex);
                }

                return null;

            case GemBox.Spreadsheet.IndividualBorder.Bottom:

                if (cells.FirstRowIndex != cells.LastRowIndex)
                {
                    return new GemBox.Spreadsheet.CellRange(cells.Parent, cells.FirstRowIndex, cells.FirstColumnIndex, cells.LastRowIndex - 1, cells.LastColumnIndex);
                }

                return null;

            default:
                return null;
        }
    }

    /// <summary>
    /// With includeAll, yields every line from firstIndex to lastIndex. Without it, lastIndex is
    /// replaced by Count - 1 and lines whose style holder has no value are skipped. For example,
    /// firstIndex 3, lastIndex 5, Count 8 and includeAll false visit indices 3 to 7, yielding only
    /// the styled ones.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<T> EnumerateLines<T>(bool includeAll, GemBox.Spreadsheet.ExcelRowColumnCollectionBase<T> sourceCollection, int firstIndex, int lastIndex) where T : GemBox.Spreadsheet.ExcelColumnRowBase
    {
        if (!includeAll)
        {
            lastIndex = sourceCollection.Count - 1;
        }

        for (int index = firstIndex; index <= lastIndex; index++)
        {
            T line = sourceCollection[index];

            if (!includeAll && line.GetStyleHolder().GetValue() == null)
            {
                continue;
            }

            yield return line;
        }
    }

    /// <summary>
    /// Walks a row's cells across rangeParam's columns. Without includeAll, the end is clipped to
    /// the allocated count and unstyled cells are skipped. For example, columns 2–9 with 5
    /// allocated cells visit 2–4.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<GemBox.Spreadsheet.ExcelCell> EnumerateCells(bool includeAll, GemBox.Spreadsheet.ExcelRow row, GemBox.Spreadsheet.CellRange rangeParam, GemBox.Spreadsheet.CellRange exclusionRangeParam, bool checkMergedCells)
    {
        GemBox.Spreadsheet.ExcelCellCollection cells = row.AllocatedCells;
        int lastIndex = includeAll ? rangeParam.LastColumnIndex : System.Math.Min(cells.Count - 1, rangeParam.LastColumnIndex);

        for (int index = rangeParam.FirstColumnIndex; index <= lastIndex; index++)
        {
            GemBox.Spreadsheet.ExcelCell cell = cells[index];

            if (!includeAll && cell.GetStyleHolder().GetValue() == null)
            {
                continue;
            }

            if (checkMergedCells)
            {
                GemBox.Spreadsheet.CellRange merged = cell.MergedRange;

                // A cell whose merged area is not inside exclusionRangeParam causes a jump to the
                // area's last column, and the loop increment then moves past it. For example, a
                // merge over columns 3–6 resumes at 7. Merged areas fully inside are yielded cell
                // by cell.
                if (merged != null && !exclusionRangeParam.Contains(merged))
                {
                    index = merged.LastColumnIndex;
                    continue;
                }
            }

            yield return cell;
        }
    }

    /// <summary>
    /// Each call re-enumerates targets, so the version check in EnsureRanges runs every time.
    /// </summary>
    private void ForEachTarget(System.Action<ICellTarget> action)
    {
        foreach (ICellTarget target in EnumerateTargets())
        {
            action(target);
        }
    }

    /// <summary>
    /// Returns the first target EnumerateTargets would yield, or null when there are none.
    /// </summary>
    internal ICellTarget FirstCell()
    {
        foreach (ICellTarget target in EnumerateTargets())
        {
            return target;
        }

        return null;
    }

    private TValue GetFromFirst<TValue>(System.Converter<ICellTarget, TValue> selector, TValue defaultValue)
    {
        // With no targets, the caller's default is returned without calling the selector.
        ICellTarget first = FirstCell();

        if (first == null)
        {
            return defaultValue;
        }

        return selector(first);
    }

    /// <summary>
    /// Returns the value shared by all targets, or defaultValue on the first mismatch. For example,
    /// values 2, 2 give 2; values 2, 2, 3 give the default; null, null give null; null then 2 give
    /// the default. No targets give the default. When comparison is given, it decides equality;
    /// otherwise Equals is used.
    /// </summary>
    private System.Nullable<TValue> GetCommonValue<TValue>(System.Converter<ICellTarget, System.Nullable<TValue>> selector, System.Nullable<TValue> defaultValue, System.Comparison<TValue> comparison) where TValue : struct, System.IEquatable<TValue>
    {
        System.Nullable<TValue> result = defaultValue;
        bool isFirst = true;

        foreach (ICellTarget target in EnumerateTargets())
        {
            System.Nullable<TValue> value = selector(target);

            if (isFirst)
            {
                result = value;
                isFirst = false;
            }
            else if (!value.HasValue ? result.HasValue : !result.HasValue || (comparison != null ? comparison(value.Value, result.Value) != 0 : !value.Value.Equals(result.Value)))
            {
                // A mismatch means one value is null and the other is not, or both are set but
                // compare unequal. The default is returned and the scan stops.
                result = defaultValue;
                break;
            }
        }

        return result;
    }

    private void SetEdgeCellBorder(GemBox.Spreadsheet.IndividualBorder border, CellBorder2? value)
    {
        // Only the strip on that side is changed, not the whole range.
        ForEdge(border).ForEachTarget(target => target.SetCellBorder(border, value));
    }

    private void FillReadBorder(CellBorders2 borders, GemBox.Spreadsheet.IndividualBorder border)
    {
        // Takes the side's value from ReadBorder, while FillCurrentBorder below uses
        // GetCurrentBorder.
        borders.SetBorder(border, ReadBorder(border));
    }

    private void FillCurrentBorder(CellBorders2 borders, GemBox.Spreadsheet.IndividualBorder border)
    {
        borders.SetBorder(border, GetCurrentBorder(border));
    }

    public override void CommitStyle()
    {
        // Commit is called on every target.
        ForEachTarget(target => target.Commit());
    }

    /// <summary>
    /// Replaces the style's GetAlignment value (falling back to its base style's overrides) with
    /// the range's current borders only when they differ. SetAlignment is applied to the Copy2
    /// result, never to the passed style. The result is interned through the style selection.
    /// </summary>
    internal StyleOverrides NormalizeStyle(StyleOverrides style)
    {
        StyleOverrides result = style;

        CellBorders2 borders = GetCurrentBorders();

        if (!borders.Equals(result.GetAlignment() ?? result.GetStyle().GetOverrides().GetAlignment()))
        {
            result = result.Copy2();
            result.SetAlignment(borders);
        }

        return GetStyleSelection().InternStyle(result);
    }

    internal void ApplyStyleToRange(StyleOverrides style)
    {
        // Borders are included (skipBorders false), so they are merged with the edge-aware logic
        // in ApplyBorders.
        ApplyStyle(style, false);
    }

    private CellBorders2 GetCurrentBorders()
    {
        // Starts from the base borders' Copy2 and overwrites only the four outer sides, so
        // diagonal and any other parts keep their base values.
        CellBorders2 borders = GetBaseBorders().Copy2();
        FillCurrentBorder(borders, GemBox.Spreadsheet.IndividualBorder.Left);
        FillCurrentBorder(borders, GemBox.Spreadsheet.IndividualBorder.Right);
        FillCurrentBorder(borders, GemBox.Spreadsheet.IndividualBorder.Top);
        FillCurrentBorder(borders, GemBox.Spreadsheet.IndividualBorder.Bottom);
        return borders;
    }

    internal override bool ReadFormatEnabled()
    {
        // Delegates to the current style's MatchesBaseBorder result.
        return GetCurrentStyle().MatchesBaseBorder();
    }

    internal override bool ReadFormatLocked()
    {
        StyleOverrides style = GetCurrentStyle();

        // A style with any content is never reported as locked. An empty one is locked only when
        // the read borders equal its GetAlignment value or its base style's.
        if (!style.IsEmpty())
        {
            return false;
        }

        if (ReadBorders().Equals(style.GetAlignment() ?? style.GetStyle().GetOverrides().GetAlignment()))
        {
            return true;
        }

        return false;
    }

    internal override StyleOverrides ReadStyleFormat()
    {
        // Same shape as NormalizeStyle, but it uses ReadBorders and skips interning.
        StyleOverrides style = GetCurrentStyle();

        CellBorders2 borders = ReadBorders();

        if (!borders.Equals(style.GetAlignment() ?? style.GetStyle().GetOverrides().GetAlignment()))
        {
            style = style.Copy2();
            style.SetAlignment(borders);
        }

        return style;
    }

    internal override void WriteStyleFormat(StyleOverrides style)
    {
        // Non-border parts go to every target first. Borders are then split into inner and edge
        // parts by WriteBorders.
        ApplyStyle(style, true);
        WriteBorders(style.GetAlignment());
    }

    internal override void WriteStyleFormat(StyleOverrides style, CellPartFlags flags)
    {
        ApplyStyle(style, flags, true);

        // Borders are written only when the flags include Border.
        if ((flags & CellPartFlags.Border) != 0)
        {
            WriteBorders(style.GetAlignment());
        }
    }

    internal void ApplyStyle(StyleOverrides style, bool skipBorders)
    {
        // Every target receives the same style object.
        ForEachTarget(target => target.ApplyStyleFormat(style));

        if (!skipBorders)
        {
            ApplyBorders(style.GetAlignment(), false);
        }
    }

    private void ApplyStyle(StyleOverrides style, CellPartFlags flags, bool skipBorders)
    {
        // Each target receives its own Copy2 of the style along with the part flags.
        ForEachTarget(target => target.ApplyStyleFormat(style.Copy2(), flags));

        if (!skipBorders && (flags & CellPartFlags.Border) != 0)
        {
            ApplyBorders(style.GetAlignment(), false);
        }
    }

    internal override CellBorders2 ReadBorders()
    {
        // Built like GetCurrentBorders, but each side comes from ReadBorder.
        CellBorders2 borders = GetBaseBorders().Copy2();
        FillReadBorder(borders, GemBox.Spreadsheet.IndividualBorder.Left);
        FillReadBorder(borders, GemBox.Spreadsheet.IndividualBorder.Right);
        FillReadBorder(borders, GemBox.Spreadsheet.IndividualBorder.Top);
        FillReadBorder(borders, GemBox.Spreadsheet.IndividualBorder.Bottom);
        return borders;
    }

    /// <summary>
    /// Null clears borders on every target, then on each edge strip. Otherwise, the set with its
    /// outside sides removed is interned and replaces every target's borders, and each outside side
    /// is written only on its strip. For example, in a 3×3 block with a thin Left, all nine cells
    /// get the inner set and only column-one cells get the Left value.
    /// </summary>
    internal override void WriteBorders(CellBorders2 borders)
    {
        if (borders == null)
        {
            ApplyBorders(null, true);
            SetEdgeCellBorder(GemBox.Spreadsheet.IndividualBorder.Left, null);
            SetEdgeCellBorder(GemBox.Spreadsheet.IndividualBorder.Right, null);
            SetEdgeCellBorder(GemBox.Spreadsheet.IndividualBorder.Top, null);
            SetEdgeCellBorder(GemBox.Spreadsheet.IndividualBorder.Bottom, null);

            return;
        }

        CellBorders2 inner = borders.Copy2();
        inner.SetBorder(GemBox.Spreadsheet.MultipleBorders.Outside, null);
        inner = GetStyleSelection().InternBorders(inner);
        ApplyBorders(inner, true);
        WriteBorder(GemBox.Spreadsheet.IndividualBorder.Left, borders[GemBox.Spreadsheet.IndividualBorder.Left]);
        WriteBorder(GemBox.Spreadsheet.IndividualBorder.Right, borders[GemBox.Spreadsheet.IndividualBorder.Right]);
        WriteBorder(GemBox.Spreadsheet.IndividualBorder.Top, borders[GemBox.Spreadsheet.IndividualBorder.Top]);
        WriteBorder(GemBox.Spreadsheet.IndividualBorder.Bottom, borders[GemBox.Spreadsheet.IndividualBorder.Bottom]);
    }

    internal override void WriteBorder(GemBox.Spreadsheet.IndividualBorder border, CellBorder2? value)
    {
        // Only the edge strip for that side is written.
        ForEdge(border).ForEachTarget(target => target.WriteBorder(border, value));
    }

    internal override void WriteBorder(GemBox.Spreadsheet.MultipleBorders borders, CellBorder2? value)
    {
        // Clearing all sides with an invisible value needs no edge split, so a single pass over
        // all targets does it.
        if (borders == GemBox.Spreadsheet.MultipleBorders.All && !CellBorder2.IsVisible(value))
        {
            ForEachTarget(target => target.ApplyBorder(borders, value));

            return;
        }

        // Diagonals belong to each cell itself, so they go to every target.
        if ((borders & GemBox.Spreadsheet.MultipleBorders.Diagonal) != 0)
        {
            ForEachTarget(target => target.ApplyBorder(borders & GemBox.Spreadsheet.MultipleBorders.Diagonal, value));
        }

        if ((borders & GemBox.Spreadsheet.MultipleBorders.Left) != 0)
        {
            ForEdge(GemBox.Spreadsheet.IndividualBorder.Left).ForEachTarget(target => target.WriteBorder(GemBox.Spreadsheet.IndividualBorder.Left, value));
        }

        if ((borders & GemBox.Spreadsheet.MultipleBorders.Right) != 0)
        {
            ForEdge(GemBox.Spreadsheet.IndividualBorder.Right).ForEachTarget(target => target.WriteBorder(GemBox.Spreadsheet.IndividualBorder.Right, value));
        }

        if ((borders & GemBox.Spreadsheet.MultipleBorders.Top) != 0)
        {
            ForEdge(GemBox.Spreadsheet.IndividualBorder.Top).ForEachTarget(target => target.WriteBorder(GemBox.Spreadsheet.IndividualBorder.Top, value));
        }

        if ((borders & GemBox.Spreadsheet.MultipleBorders.Bottom) != 0)
        {
            ForEdge(GemBox.Spreadsheet.IndividualBorder.Bottom).ForEachTarget(target => target.WriteBorder(GemBox.Spreadsheet.IndividualBorder.Bottom, value));
        }

        CellRangeBorderEditor inside = null;

        // Inner lines are written from both sides. For rows 1–3, Top goes to rows 2–3 and Bottom
        // to rows 1–2, so each shared line is set on both neighbouring cells.
        if ((borders & GemBox.Spreadsheet.MultipleBorders.InsideHorizontal) != 0)
        {
            if ((inside = ForInside(GemBox.Spreadsheet.IndividualBorder.Top)) != null)
            {
                inside.ForEachTarget(target => target.WriteBorder(GemBox.Spreadsheet.IndividualBorder.Top, value));
            }

            if ((inside = ForInside(GemBox.Spreadsheet.IndividualBorder.Bottom)) != null)
            {
                inside.ForEachTarget(target => target.WriteBorder(GemBox.Spreadsheet.IndividualBorder.Bottom, value));
            }
        }

        // The vertical counterpart: Left goes to every column but the first, and Right to every
        // column but the last.
        if ((borders & GemBox.Spreadsheet.MultipleBorders.InsideVertical) != 0)
        {
            if ((inside = ForInside(GemBox.Spreadsheet.IndividualBorder.Left)) != null)
            {
                inside.ForEachTarget(target => target.WriteBorder(GemBox.Spreadsheet.IndividualBorder.Left, value));
            }

            if ((inside = ForInside(GemBox.Spreadsheet.IndividualBorder.Right)) != null)
            {
                inside.ForEachTarget(target => target.WriteBorder(GemBox.Spreadsheet.IndividualBorder.Right, value));
            }
        }
    }

    /// <summary>
    /// Replace mode, or a null set, hands the whole set to every target unchanged. Otherwise, every
    /// target gets the interned set without outside sides, and each outside side is applied only on
    /// its edge strip, through ApplyBorder rather than WriteBorder.
    /// </summary>
    private void ApplyBorders(CellBorders2 borderSet, bool replace)
    {
        if (replace || borderSet == null)
        {
            ForEachTarget(target => target.ApplyBorder(borderSet));

            return;
        }

        CellBorders2 inner = borderSet.Copy2();
        inner.SetBorder(GemBox.Spreadsheet.MultipleBorders.Outside, null);
        inner = GetStyleSelection().InternBorders(inner);
        ForEachTarget(target => target.ApplyBorder(inner));

        ApplyEdgeBorder(GemBox.Spreadsheet.IndividualBorder.Left, borderSet[GemBox.Spreadsheet.IndividualBorder.Left]);
        ApplyEdgeBorder(GemBox.Spreadsheet.IndividualBorder.Right, borderSet[GemBox.Spreadsheet.IndividualBorder.Right]);
        ApplyEdgeBorder(GemBox.Spreadsheet.IndividualBorder.Top, borderSet[GemBox.Spreadsheet.IndividualBorder.Top]);
        ApplyEdgeBorder(GemBox.Spreadsheet.IndividualBorder.Bottom, borderSet[GemBox.Spreadsheet.IndividualBorder.Bottom]);
    }

    private void ApplyEdgeBorder(GemBox.Spreadsheet.IndividualBorder border, CellBorder2? value)
    {
        ForEdge(border).ForEachTarget(target => target.ApplyBorder(border, value));
    }

    /// <summary>
    /// Orders borders by style first. On a tie, the difference of the colours' compare values is
    /// used, each resolved through GetAppearance. Equal style and colour give zero.
    /// </summary>
    private int CompareBorders(CellBorder2 first, CellBorder2 second)
    {
        int result = (int)first.GetStyle() - (int)second.GetStyle();

        if (result != 0)
        {
            return result;
        }

        return new GemBox.Spreadsheet.SpreadsheetColor(first.GetColor(), GetAppearance(), true).GetCompareValue() - new GemBox.Spreadsheet.SpreadsheetColor(second.GetColor(), GetAppearance(), true).GetCompareValue();
    }

    public override void SetStyleFormat(System.Action<StyleOverrides> action)
    {
        // The action is passed to each target, which applies it to its own style.
        ForEachTarget(target => target.WriteStyleFormat(action));
    }

    public override void SetNumberFormat(IntOrStringValue format)
    {
        // The value is interned once and the same instance is written to every target. The
        // Alignment, Font, Fill and Protection setters below follow the same pattern, and their
        // action overloads defer to each target.
        IntOrStringValue interned = GetStyleSelection().InternNumberFormat(format);
        ForEachTarget(target => target.WriteNumberFormat(interned));
    }

    public override void SetNumberFormat(System.Action<IntOrStringValue> action)
    {
        ForEachTarget(target => target.WriteNumberFormat(action));
    }

    public override void SetAlignment(CellAlignment alignment)
    {
        CellAlignment interned = GetStyleSelection().InternAlignment(alignment);
        ForEachTarget(target => target.WriteAlignment(interned));
    }

    public override void SetAlignment(System.Action<CellAlignment> action)
    {
        ForEachTarget(target => target.WriteAlignment(action));
    }

    public override void SetFont(CharacterFormat font)
    {
        CharacterFormat interned = GetStyleSelection().InternFont(font);
        ForEachTarget(target => target.WriteFont(interned));
    }

    public override void SetFont(System.Action<CharacterFormat> action)
    {
        ForEachTarget(target => target.WriteFont(action));
    }

    public override void SetFill(ProtectionFormat fill)
    {
        ProtectionFormat interned = GetStyleSelection().InternFill(fill);
        ForEachTarget(target => target.WriteFill(interned));
    }

    public override void SetFill(System.Action<ProtectionFormat> action)
    {
        ForEachTarget(target => target.WriteFill(action));
    }

    public override void SetProtection(NullableBoolPair protection)
    {
        NullableBoolPair interned = GetStyleSelection().InternProtection(protection);
        ForEachTarget(target => target.WriteProtection(interned));
    }

    public override void SetProtection(System.Action<NullableBoolPair> action)
    {
        ForEachTarget(target => target.WriteProtection(action));
    }

    void IFilterState<StyleOverrides>.SetValue(StyleOverrides value)
    {
        // Any call through this interface throws InvalidOperationException.
        throw new System.InvalidOperationException();
    }

    bool IFilterState<StyleOverrides>.HasValue()
    {
        // Also throws InvalidOperationException for any call.
        throw new System.InvalidOperationException();
    }
}
