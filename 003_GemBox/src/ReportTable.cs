/*
 * Describes a block of report values to place on a worksheet: formatting flags and strings, a
 * range, and lists of cells and sections in which each cell carries a linear index and a value.
 * WriteCell converts a cell's index into a row and column of a given range. It then writes the
 * value, and the table's number format when one is set, into that worksheet cell.
 */
using GemBox.Spreadsheet;

internal sealed class ReportTable<T>
{
    private bool merged;
    private bool wrapped;
    private string format;
    private string label;
    private CellRange range;
    private int index;
    private string numberFormat;
    /// <summary>
    /// Both lists start as null and are only assigned from outside.
    /// </summary>
    private System.Collections.Generic.IList<ReportTable<T>.ReportCell<T>> cells;
    private System.Collections.Generic.IList<ReportTable<T>.ReportSection<T>> sections;

    public ReportTable()
    {
    }

    /// <summary>
    /// A table whose Sections was never assigned reports false instead of throwing.
    /// </summary>
    public bool HasSections()
    {
        return this.Sections != null && this.Sections.Count > 0;
    }

    public bool IsMerged()
    {
        return this.merged;
    }

    public void SetMerged(bool value)
    {
        this.merged = value;
    }

    public bool IsWrapped()
    {
        return this.wrapped;
    }

    public void SetWrapped(bool value)
    {
        this.wrapped = value;
    }

    public string GetFormat()
    {
        return this.format;
    }

    public void SetFormat(string value)
    {
        this.format = value;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    internal CellRange Range
    {
        get
        {
            return this.range;
        }
        set
        {
            this.range = value;
        }
    }

    public int GetIndex()
    {
        return this.index;
    }

    public void SetIndex(int value)
    {
        this.index = value;
    }

    public string GetNumberFormat()
    {
        return this.numberFormat;
    }

    public void SetNumberFormat(string value)
    {
        this.numberFormat = value;
    }

    public System.Collections.Generic.IList<ReportTable<T>.ReportCell<T>> Cells
    {
        get
        {
            return this.cells;
        }
        set
        {
            this.cells = value;
        }
    }

    public System.Collections.Generic.IList<ReportTable<T>.ReportSection<T>> Sections
    {
        get
        {
            return this.sections;
        }
        set
        {
            this.sections = value;
        }
    }

    /// <summary>
    /// A cell whose index falls outside target is skipped without error. The range check takes
    /// absolute worksheet coordinates, so the relative row and column are offset by the range's
    /// first row and column, while the indexer takes them relative to the range.
    /// </summary>
    public void WriteCell(CellRange target, ReportTable<T>.ReportCell<T> cell)
    {
        target.GetRowAndColumn(cell.GetIndex(), out var row, out var column);
        if (!target.IsRowColumnOutOfRange(target.FirstRowIndex + row, target.FirstColumnIndex + column))
        {
            ExcelCell item = target[row, column];
            item.Value = cell.GetValue();
            // A null or empty number format leaves the cell's existing format unchanged.
            if (!string.IsNullOrEmpty(this.GetNumberFormat()))
            {
                item.Style.NumberFormat = this.GetNumberFormat();
            }
        }
    }

    /// <summary>
    /// Sections and cells have their own type parameter TValue, independent of the table's T; the
    /// table's own lists use TValue = T.
    /// </summary>
    internal sealed class ReportSection<TValue>
    {
        private System.Collections.Generic.IList<ReportTable<T>.ReportCell<TValue>> cells;
        private CellRange range;

        public ReportSection()
        {
        }

        public System.Collections.Generic.IList<ReportTable<T>.ReportCell<TValue>> Cells
        {
            get
            {
                return this.cells;
            }
            set
            {
                this.cells = value;
            }
        }

        internal CellRange GetRange()
        {
            return this.range;
        }

        internal void SetRange(CellRange value)
        {
            this.range = value;
        }
    }

    /// <summary>
    /// Index is a position inside the target range, which CellRange.GetRowAndColumn converts into a
    /// row and a column.
    /// </summary>
    internal sealed class ReportCell<TValue>
    {
        private int index;
        private TValue value;

        public ReportCell()
        {
        }

        public int GetIndex()
        {
            return this.index;
        }

        public void SetIndex(int value)
        {
            this.index = value;
        }

        internal TValue GetValue()
        {
            return this.value;
        }

        internal void SetValue(TValue value)
        {
            this.value = value;
        }
    }
}
