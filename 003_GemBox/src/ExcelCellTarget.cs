/// <summary>
/// Adapts one ExcelCell to the ICellTarget styling interface, supplying the workbook's style
/// collection, the cell's merged range and its border neighbours. It also guards rich text. A cell
/// whose RawValue is TextRuns refuses whole-cell style and format changes, and character-format
/// actions are pushed into each run. Any later change, refresh, font refresh or reset flattens the
/// runs into plain text. Both run paths act only on an unmerged cell or the top-left cell of a
/// merged range.
/// </summary>
internal sealed class ExcelCellTarget : ICellTarget
{
    private readonly GemBox.Spreadsheet.ExcelCell cell;

    public ExcelCellTarget(GemBox.Spreadsheet.ExcelCell excelCell) =>
        cell = excelCell;

    protected override GemBox.Spreadsheet.CellStyleCollection GetStyles() =>
            cell.Parent.Parent.Styles;

    protected override IFilterState<StyleOverrides> GetCellCollection()
    {
        return cell;
    }

    /// <summary>
    /// Returns null for an unmerged cell; otherwise returns the style accessor of the whole merged
    /// range.
    /// </summary>
    protected override StyleAccessor GetMergedRange()
    {
        GemBox.Spreadsheet.CellRange mergedRange = cell.MergedRange;
        if (!(mergedRange != (GemBox.Spreadsheet.CellRange)null))
        {
            return (StyleAccessor)null;
        }
        return mergedRange.GetStyleAccessor();
    }

    /// <summary>
    /// Returns null when GetBorderNeighbor finds no cell for the given border.
    /// </summary>
    protected override ICellTarget GetBorderCell(
      GemBox.Spreadsheet.IndividualBorder border)
    {
        GemBox.Spreadsheet.ExcelCell excelCell = cell.GetBorderNeighbor(border);
        if (!(excelCell != (GemBox.Spreadsheet.ExcelCell)null))
        {
            return (ICellTarget)null;
        }
        return excelCell.GetCellTarget();
    }

    internal override bool CanApplyStyle() =>
        base.CanApplyStyle() && !(cell.RawValue is TextRuns);

    internal override bool CanApplyFormat() =>
        base.CanApplyFormat() && !(cell.RawValue is TextRuns);

    internal override void ApplyActions(System.Action<CharacterFormat> action)
    {
        base.ApplyActions(action);
        GemBox.Spreadsheet.CellRange mergedRange = cell.MergedRange;
        // Runs are updated only in an unmerged cell or in the top-left cell of a merged range.
        // TryMerge runs after every run has received the action.
        if (mergedRange == (GemBox.Spreadsheet.CellRange)null || mergedRange.FirstRowIndex == cell.Row.Index && mergedRange.FirstColumnIndex == cell.Column.Index)
        {
            TextRuns textRuns = cell.RawValue as TextRuns;
            if (textRuns == null)
            {
                return;
            }
            textRuns.ForEachFormat(action);
            TextRuns.TryMerge(cell);
        }
    }

    internal override void OnChanged(CharacterFormat format)
    {
        base.OnChanged(format);
        FlattenTextRuns();
    }

    internal override void OnRefresh(StyleOverrides overrides)
    {
        base.OnRefresh(overrides);
        FlattenTextRuns();
    }

    internal override void OnRefreshFlags(StyleOverrides overrides, CellPartFlags flags)
    {
        base.OnRefreshFlags(overrides, flags);
        // Only a refresh that includes the Font part discards the runs; other parts leave them
        // alone.
        if ((flags & CellPartFlags.Font) == 0)
        {
            return;
        }
        FlattenTextRuns();
    }

    internal override void OnReset()
    {
        base.OnReset();
        FlattenTextRuns();
    }

    private void FlattenTextRuns()
    {
        GemBox.Spreadsheet.CellRange mergedRange = cell.MergedRange;
        if (!(mergedRange == (GemBox.Spreadsheet.CellRange)null) && (mergedRange.FirstRowIndex != cell.Row.Index || mergedRange.FirstColumnIndex != cell.Column.Index))
        {
            return;
        }
        TextRuns textRuns = cell.RawValue as TextRuns;
        if (textRuns == null)
        {
            return;
        }
        // Replaces the runs with their plain text, dropping the per-run formatting.
        cell.RawValue = textRuns.GetText();
    }
}
