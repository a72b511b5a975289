/*
 * Fluent builder for pivot settings: each setter stores a value and returns this, and Build packs
 * everything into a PivotFieldSelection. Row and column grand totals default to true, headers to
 * false, and fields to null until set.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet.PivotTables;

internal sealed class PivotTableBuilder2
{
    private PivotKey rowFields;

    private PivotKey columnFields;

    private PivotField dataField;

    private bool headers;

    private List<WorksheetItem> filters;

    private List<PivotItem2> sorts;

    private bool rowGrandTotals;

    private bool columnGrandTotals;

    public PivotTableBuilder2()
    {
        this.filters = new List<WorksheetItem>();
        this.sorts = new List<PivotItem2>();
        this.rowGrandTotals = true;
        this.columnGrandTotals = true;
    }

    public PivotTableBuilder2 PrependFilter(WorksheetItem value)
    {
        // Inserts at the front, so the most recent prepend comes first; AddFilter appends at the
        // end instead.
        this.filters.Insert(0, value);

        return this;
    }

    public PivotTableBuilder2 PrependSort(PivotItem2 value)
    {
        this.sorts.Insert(0, value);

        return this;
    }

    public PivotTableBuilder2 WithRowFields(PivotKey value)
    {
        this.rowFields = value;

        return this;
    }

    public PivotTableBuilder2 WithColumnFields(PivotKey value)
    {
        this.columnFields = value;

        return this;
    }

    public PivotTableBuilder2 WithDataField(PivotField value)
    {
        this.dataField = value;

        return this;
    }

    public PivotTableBuilder2 AddFilter(WorksheetItem value)
    {
        this.filters.Add(value);

        return this;
    }

    public PivotTableBuilder2 WithRowGrandTotals(bool value)
    {
        this.rowGrandTotals = value;

        return this;
    }

    public PivotTableBuilder2 WithColumnGrandTotals(bool value)
    {
        this.columnGrandTotals = value;

        return this;
    }

    public PivotTableBuilder2 WithHeaders(bool value)
    {
        this.headers = value;

        return this;
    }

    /// <summary>
    /// Copies the filters and pads the copy with nulls up to dimensionCount. For example, one
    /// filter with dimensionCount 3 gives [filter, null, null]. More filters than dimensionCount
    /// are kept unchanged, and the builder's own list is not modified.
    /// </summary>
    public PivotFieldSelection Build(int dimensionCount)
    {
        var builders = new List<WorksheetItem>(this.filters);
        while (builders.Count < dimensionCount)
        {
            builders.Add(null);
        }

        return new PivotFieldSelection(
            builders,
            this.sorts,
            this.dataField,
            this.rowFields,
            this.columnFields,
            this.rowGrandTotals,
            this.columnGrandTotals,
            this.headers);
    }
}
