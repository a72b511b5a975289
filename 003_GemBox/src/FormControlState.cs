/*
 * Holds the settings of a spreadsheet form control behind get/set pairs, with Clone for making an
 * independent copy. The cell range has two sources. When a FormulaReference is set, GetRange
 * derives the range from it; otherwise GetRange falls back to a plain CellRange. SetRange stores
 * the plain range and drops the reference, so the stored value takes effect. No setter validates
 * its input, and most settings start as null.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;

internal sealed class FormControlState
{
    private CellRange range;
    private object value;
    private int? rowIndex;
    private ExcelCell anchorCell;
    private FormulaReference rangeSource;
    private int? columnIndex;
    private IList<int> indices;
    private int? width, height, offsetX, offsetY, zIndex;
    private FormControlSelectionType? selectionType;
    private string label;
    private HorizontalAlignment? horizontalAlignment;
    private VerticalAlignment? verticalAlignment;
    private bool? locked, visible, printable, enabled;
    /// <summary>
    /// Unlike the other nullable flags, autoSize starts as false rather than null, and showBorder
    /// starts as true.
    /// </summary>
    private bool? autoSize = false;
    private bool showBorder = true;

    public object GetValue() => value;
    public void SetValue(object value) => this.value = value;

    public int? GetRowIndex() => rowIndex;
    public void SetRowIndex(int? value) => rowIndex = value;

    public ExcelCell GetAnchorCell() => anchorCell;
    public void SetAnchorCell(ExcelCell value) => anchorCell = value;

    public FormulaReference GetRangeSource() => rangeSource;
    public void SetRangeSource(FormulaReference value) => rangeSource = value;

    /// <summary>
    /// The FormulaReference wins whenever it and its Range() are non-null. For example, after
    /// SetRangeSource(r), GetRange returns r.Range() even if a CellRange was set earlier.
    /// </summary>
    public CellRange GetRange() => GetRangeSource()?.Range() ?? range;

    public void SetRange(CellRange value)
    {
        range = value;
        // Clearing the source is what makes the range just stored visible through GetRange.
        SetRangeSource(null);
    }

    public int? GetColumnIndex() => columnIndex;
    public void SetColumnIndex(int? value) => columnIndex = value;

    public IList<int> GetIndices() => indices;
    public void SetIndices(IList<int> value) => indices = value;

    public bool? GetAutoSize() => autoSize;
    public void SetAutoSize(bool? value) => autoSize = value;

    public bool GetShowBorder() => showBorder;
    public void SetShowBorder(bool value) => showBorder = value;

    public int? GetWidth() => width;
    public void SetWidth(int? value) => width = value;

    public int? GetHeight() => height;
    public void SetHeight(int? value) => height = value;

    public int? GetOffsetX() => offsetX;
    public void SetOffsetX(int? value) => offsetX = value;

    public int? GetOffsetY() => offsetY;
    public void SetOffsetY(int? value) => offsetY = value;

    public int? GetZIndex() => zIndex;
    public void SetZIndex(int? value) => zIndex = value;

    public FormControlSelectionType? GetSelectionType() => selectionType;
    public void SetSelectionType(FormControlSelectionType? value) => selectionType = value;

    public string Label {
        get => label;
        set => label = value;
    }

    public HorizontalAlignment? GetHorizontalAlignment() => horizontalAlignment;
    public void SetHorizontalAlignment(HorizontalAlignment? value) => horizontalAlignment = value;

    public VerticalAlignment? GetVerticalAlignment() => verticalAlignment;
    public void SetVerticalAlignment(VerticalAlignment? value) => verticalAlignment = value;

    public bool? GetLocked() => locked;
    public void SetLocked(bool? value) => locked = value;

    public bool? GetVisible() => visible;
    public void SetVisible(bool? value) => visible = value;

    public bool? GetPrintable() => printable;
    public void SetPrintable(bool? value) => printable = value;

    public bool? GetEnabled() => enabled;
    public void SetEnabled(bool? value) => enabled = value;

    /// <summary>
    /// Copies every field into a new instance. Only indices gets a fresh list, so changing the
    /// clone's indices leaves this instance's list untouched; other reference-typed values are
    /// assigned as they are.
    /// </summary>
    public FormControlState Clone()
    {
        var clone = new FormControlState();
        clone.SetValue(GetValue());
        clone.SetRowIndex(GetRowIndex());
        clone.SetAnchorCell(GetAnchorCell());
        clone.SetRangeSource(GetRangeSource());
        // This is assigned through the field, not SetRange, because SetRange would null the range
        // source copied on the line above.
        clone.range = range;
        clone.SetColumnIndex(GetColumnIndex());
        clone.SetIndices(GetIndices() != null ? new List<int>(GetIndices()) : null);
        clone.SetAutoSize(GetAutoSize());
        clone.SetShowBorder(GetShowBorder());
        clone.SetWidth(GetWidth());
        clone.SetHeight(GetHeight());
        clone.SetOffsetX(GetOffsetX());
        clone.SetOffsetY(GetOffsetY());
        clone.SetZIndex(GetZIndex());
        clone.SetSelectionType(GetSelectionType());
        clone.Label = Label;
        clone.SetHorizontalAlignment(GetHorizontalAlignment());
        clone.SetVerticalAlignment(GetVerticalAlignment());
        clone.SetLocked(GetLocked());
        clone.SetVisible(GetVisible());
        clone.SetPrintable(GetPrintable());
        clone.SetEnabled(GetEnabled());

        return clone;
    }
}
