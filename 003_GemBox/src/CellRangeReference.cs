/*
 * Wraps a formula reference target that is a worksheet, a CellRange or a single ExcelCell, and
 * keeps it pointing at the right cells as rows and columns are shifted or inserted, or as the
 * target is rebuilt on another sheet. ShiftRows, ShiftColumns, InsertRows and InsertColumns either
 * update the stored target in place or replace it, and each returns whether anything moved. When a
 * range loses all its rows or columns, or a cell falls inside a deleted band, the target collapses
 * to its parent worksheet. The five flags control which edges move on insertion. Equals and
 * GetHashCode depend only on the owning file and the target.
 */
using System;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;

internal sealed class CellRangeReference : FormulaReference
{
    /// <summary>
    /// Either null, an ExcelWorksheet or an AbstractRange (CellRange or ExcelCell); any other type
    /// makes the cast in GetWorksheet throw.
    /// </summary>
    private object reference;

    /// <summary>
    /// Set only by the full constructor or SetWorksheet; it is kept apart from the target and does
    /// not affect what Range returns.
    /// </summary>
    private ExcelWorksheet anchorWorksheet;

    internal bool keepFirstRow = true;

    internal bool shiftRowsDown = true;

    internal bool keepFirstColumn = true;

    internal bool shiftColumnsRight = true;

    internal bool shiftColumnsLeft = true;

    internal CellRangeReference(ExcelFile file, object reference) : base(file)
    {
        this.reference = reference;
    }

    /// <summary>
    /// Sets all five flags, the marked state and the anchor sheet, whereas WithReference copies
    /// only the five flags.
    /// </summary>
    internal CellRangeReference(ExcelFile file, object reference, bool keepFirstRow, bool shiftRowsDown, bool keepFirstColumn, bool shiftColumnsRight, bool shiftColumnsLeft, bool marked, ExcelWorksheet anchorWorksheet) : this(file, reference)
    {
        this.keepFirstRow = keepFirstRow;
        this.shiftRowsDown = shiftRowsDown;
        this.keepFirstColumn = keepFirstColumn;
        this.shiftColumnsRight = shiftColumnsRight;
        this.shiftColumnsLeft = shiftColumnsLeft;
        this.SetMarked(marked);
        this.anchorWorksheet = anchorWorksheet;
    }

    [SpecialName]
    public override NameKind Target()
    {
        return NameKind.AbstractRange;
    }

    [SpecialName]
    public override object Value()
    {
        return this.reference;
    }

    [SpecialName]
    internal override ExcelFile Owner()
    {
        // Null when there is no target, otherwise the workbook that owns the target's worksheet.
        return this.GetWorksheet()?.Parent;
    }

    /// <summary>
    /// A worksheet target is returned as is, and a range or cell yields its Parent sheet.
    /// </summary>
    internal ExcelWorksheet GetWorksheet()
    {
        if (this.reference == null)
        {
            return null;
        }
        ExcelWorksheet worksheet = this.reference as ExcelWorksheet;
        if (worksheet != null)
        {
            return worksheet;
        }
        return ((AbstractRange)this.reference).Parent;
    }

    internal ExcelWorksheet GetAnchorWorksheet()
    {
        return this.anchorWorksheet;
    }

    internal void SetWorksheet(ExcelWorksheet worksheet)
    {
        // Only the anchor changes, and only when the new sheet differs from the target's sheet and
        // is in the same workbook's Worksheets; with no target sheet the nullable result is null
        // and nothing is set.
        if (!ReferenceEquals(worksheet, this.GetWorksheet()))
        {
            bool? contains = this.GetWorksheet()?.Parent?.Worksheets.Contains(worksheet);
            if (contains.GetValueOrDefault())
            {
                this.anchorWorksheet = worksheet;
            }
        }
    }

    internal bool IsRange()
    {
        // False for a bare worksheet target, including one left behind by ResetToParent.
        return this.Value() is AbstractRange;
    }

    /// <summary>
    /// The new instance does not receive this instance's marked state or anchor sheet.
    /// </summary>
    internal CellRangeReference WithReference(ExcelFile file, AbstractRange range)
    {
        return new CellRangeReference(file, range)
        {
            keepFirstRow = this.keepFirstRow,
            shiftRowsDown = this.shiftRowsDown,
            keepFirstColumn = this.keepFirstColumn,
            shiftColumnsRight = this.shiftColumnsRight,
            shiftColumnsLeft = this.shiftColumnsLeft
        };
    }

    public static CellRangeReference Create(ExcelFile file, string text, ExcelWorksheet worksheet)
    {
        // Casts the default kind to CalculationOptions2 and delegates, so text is parsed the same
        // way as in the explicit-options overload.
        return Create((CalculationOptions2)FormulaReference.DefaultKind, file, text, worksheet);
    }

    public static CellRangeReference Create(CalculationOptions2 options, ExcelFile file, string text, ExcelWorksheet worksheet)
    {
        return options.ParseReference(file, text, worksheet, null, false, false);
    }

    /// <summary>
    /// index is the first affected row, offset is the signed shift, and firstColumn with
    /// columnCount gives the column band the shift applies to; returns true if the target moved or
    /// collapsed.
    /// </summary>
    internal bool ShiftRows(int index, int offset, int firstColumn, int columnCount)
    {
        bool changed = false;
        AbstractRange range = this.reference as AbstractRange;
        if (range == null)
        {
            return false;
        }
        CellRange cellRange = range as CellRange;
        if (cellRange != null)
        {
            // Entire-column ranges and ranges that end above index are left untouched.
            if (!cellRange.IsEntireColumn() && cellRange.LastRowIndex >= index)
            {
                changed = cellRange.AdjustRows(index, offset, firstColumn, columnCount);
                // A range whose rows were all removed collapses to the whole worksheet.
                if (cellRange.Height < 1)
                {
                    this.ResetToParent();
                }
            }
        }
        else
        {
            ExcelCell cell = range as ExcelCell;
            // Only cells inside columns firstColumn..firstColumn+columnCount-1 and at or below row
            // index are affected.
            if (cell != null && CellRange.Overlaps(cell.Column.Index, cell.Column.Index, firstColumn, firstColumn + columnCount - 1) && cell.Row.Index >= index)
            {
                if (offset >= 0)
                {
                    // The new row is bounded below by index and above by 1048575, the last
                    // zero-based row of the sheet grid.
                    this.reference = new ExcelCell(cell.Row.GetWorksheet().Rows[Utilities.GetLimitedValue(cell.Row.Index + offset, index, 1048575)], cell.Column.Index);
                }
                else if (cell.Row.Index < index - offset)
                {
                    // A negative offset deletes rows index..index-offset-1. For example, with
                    // index 5 and offset -3, rows 5 to 7 go: a cell on row 6 (6 < 8) collapses to
                    // the worksheet, and a cell on row 10 moves to row 7.
                    this.ResetToParent();
                }
                else
                {
                    this.reference = new ExcelCell(cell.Row.GetWorksheet().Rows[Utilities.GetLimitedValue(cell.Row.Index + offset, index, 1048575)], cell.Column.Index);
                }
                changed = true;
            }
        }
        return changed;
    }

    /// <summary>
    /// Column counterpart of ShiftRows, bounded by 16383, the last zero-based column; merged ranges
    /// and entire-row ranges are skipped.
    /// </summary>
    internal bool ShiftColumns(int index, int offset, int firstRow, int rowCount)
    {
        bool changed = false;
        AbstractRange range = this.reference as AbstractRange;
        if (range == null)
        {
            return false;
        }
        CellRange cellRange = range as CellRange;
        if (cellRange != null)
        {
            if (!cellRange.Merged && !cellRange.IsEntireRow() && cellRange.LastColumnIndex >= index)
            {
                changed = cellRange.AdjustColumns(index, offset, firstRow, rowCount);
                if (cellRange.Width < 1)
                {
                    this.ResetToParent();
                }
            }
        }
        else
        {
            ExcelCell cell = range as ExcelCell;
            // Only cells whose row lies in firstRow..firstRow+rowCount-1 and whose column is at or
            // after index are moved.
            if (cell != null && CellRange.Overlaps(cell.Row.Index, cell.Row.Index, firstRow, firstRow + rowCount - 1) && cell.Column.Index >= index)
            {
                if (offset >= 0)
                {
                    this.reference = new ExcelCell(cell.Row, Utilities.GetLimitedValue(cell.Column.Index + offset, index, 16383));
                }
                else if (cell.Column.Index < index - offset)
                {
                    // Same deleted-band test as in ShiftRows: a cell in columns
                    // index..index-offset-1 collapses to the worksheet.
                    this.ResetToParent();
                }
                else
                {
                    this.reference = new ExcelCell(cell.Row, Utilities.GetLimitedValue(cell.Column.Index + offset, index, 16383));
                }
                changed = true;
            }
        }
        return changed;
    }

    /// <summary>
    /// Moves the target down by count rows. When keepPosition is true, a set flag keeps its
    /// matching edge fixed; when keepPosition is false, every edge moves.
    /// </summary>
    internal bool InsertRows(int count, bool keepPosition)
    {
        bool changed = false;
        AbstractRange range = this.reference as AbstractRange;
        if (range == null)
        {
            return false;
        }
        CellRange cellRange = range as CellRange;
        if (cellRange != null)
        {
            if (!cellRange.Merged && !cellRange.IsEntireColumn())
            {
                // The first row moves unless shiftRowsDown and keepPosition are both true.
                if (!this.shiftRowsDown || !keepPosition)
                {
                    cellRange.OffsetFirstRow(0, count);
                    changed = true;
                }
                // The last row moves unless shiftColumnsRight and keepPosition are both true;
                // moving just one edge grows or shrinks the range.
                if (!this.shiftColumnsRight || !keepPosition)
                {
                    cellRange.OffsetLastRow(0, count);
                    changed = true;
                }
                if (cellRange.Height < 1)
                {
                    this.ResetToParent();
                }
            }
        }
        else
        {
            ExcelCell cell = range as ExcelCell;
            if (cell != null)
            {
                if (!this.shiftRowsDown || !keepPosition)
                {
                    // A single cell moves down by count rows, kept within 0..1048575.
                    this.reference = new ExcelCell(cell.Row.GetWorksheet().Rows[Utilities.GetLimitedValue(cell.Row.Index + count, 0, 1048575)], cell.Column.Index);
                    changed = true;
                }
            }
        }
        return changed;
    }

    /// <summary>
    /// Column counterpart of InsertRows: keepFirstColumn guards the first column, shiftColumnsLeft
    /// guards the last, and 16383 is the column bound.
    /// </summary>
    internal bool InsertColumns(int count, bool keepPosition)
    {
        bool changed = false;
        AbstractRange range = this.reference as AbstractRange;
        if (range == null)
        {
            return false;
        }
        CellRange cellRange = range as CellRange;
        if (cellRange != null)
        {
            if (!cellRange.Merged && !cellRange.IsEntireRow())
            {
                if (!this.keepFirstColumn || !keepPosition)
                {
                    cellRange.OffsetFirstColumn(0, count);
                    changed = true;
                }
                if (!this.shiftColumnsLeft || !keepPosition)
                {
                    cellRange.OffsetLastColumn(0, count);
                    changed = true;
                }
                if (cellRange.Width < 1)
                {
                    this.ResetToParent();
                }
            }
        }
        else
        {
            ExcelCell cell = range as ExcelCell;
            if (cell != null)
            {
                if (!this.keepFirstColumn || !keepPosition)
                {
                    this.reference = new ExcelCell(cell.Row, Utilities.GetLimitedValue(cell.Column.Index + count, 0, 16383));
                    changed = true;
                }
            }
        }
        return changed;
    }

    /// <summary>
    /// Rebuilds the target at the same coordinates on another worksheet. Returns true for any range
    /// target, even one that is neither a CellRange nor an ExcelCell, and false for a worksheet or
    /// null target.
    /// </summary>
    internal bool RebindWorksheet(ExcelWorksheet worksheet)
    {
        AbstractRange range = this.reference as AbstractRange;
        if (range == null)
        {
            return false;
        }
        CellRange cellRange = range as CellRange;
        if (cellRange != null)
        {
            this.reference = new CellRange(worksheet, cellRange);
        }
        else
        {
            ExcelCell cell = range as ExcelCell;
            if (cell != null)
            {
                this.reference = new ExcelCell(worksheet.Rows[cell.Row.Index], cell.Column.Index);
            }
        }
        return true;
    }

    /// <summary>
    /// Replaces a range or cell with its parent worksheet, which Range then reports as that sheet's
    /// whole Cells; a worksheet or null target is left as is.
    /// </summary>
    private void ResetToParent()
    {
        AbstractRange range = this.reference as AbstractRange;
        if (range == null)
        {
            return;
        }
        this.reference = range.Parent;
    }

    public override bool Equals(object obj)
    {
        CellRangeReference other = obj as CellRangeReference;
        return other != null && this.EqualsCore(other);
    }

    /// <summary>
    /// Targets are compared with object.Equals, so two ranges are equal exactly when their own
    /// Equals says so; flags, marked state and anchor sheet are ignored.
    /// </summary>
    private bool EqualsCore(CellRangeReference other)
    {
        return ReferenceEquals(this, other) || (other != null && ReferenceEquals(this.File, other.File) && object.Equals(this.reference, other.reference));
    }

    public override int GetHashCode()
    {
        // Hashes the same two parts that Equals compares, so equal references get equal hash
        // codes.
        return HashBuilder.Combine<int, int>(HashCodeExtensions.SafeHashCode<ExcelFile>(this.File), HashCodeExtensions.SafeHashCode<object>(this.reference));
    }

    /// <summary>
    /// Returns null when there is no target.
    /// </summary>
    public override CellRange Range()
    {
        ExcelWorksheet worksheet = this.reference as ExcelWorksheet;
        if (worksheet != null)
        {
            return worksheet.Cells;
        }
        CellRange cellRange = this.reference as CellRange;
        if ((object)cellRange != null)
        {
            return cellRange;
        }
        ExcelCell cell = this.reference as ExcelCell;
        if ((object)cell != null)
        {
            return cell.ToCellRange();
        }
        return null;
    }

    public override string WriteReference(IFormulaWriter writer)
    {
        return writer.WriteAbstractRangeReference(this);
    }

    public override string Format(IFormulaWriter writer, ExcelCell cell)
    {
        return writer.WriteCellReference(this, cell);
    }
}
