/*
 * Captures a pivot table's layout once, at construction. It splits out the row and column fields
 * that are not the data field and records where the data field sits. It also derives two further
 * modes: column-only and compact. Item values are formatted with the field's number format and the
 * workbook's date system.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.NumberFormatParser;
using GemBox.Spreadsheet.PivotTables;

internal sealed class PivotTableLayout
{
    private readonly PivotTable pivotTable;
    private readonly ReadOnlyCollection<PivotField> rowFieldsWithoutData;
    private readonly ReadOnlyCollection<PivotField> columnFieldsWithoutData;
    private readonly IFactory2 layoutInfo;
    private readonly bool dataInRows;
    private readonly bool columnOnlyLayout;
    private readonly bool dataInColumns;
    private readonly bool compactLayout;

    public PivotTableLayout(PivotTable pivotTable)
    {
        var pivot = pivotTable;
        this.pivotTable = pivot;

        // The data pivot field is filtered out by reference, so these lists hold only real source
        // fields.
        rowFieldsWithoutData = new ReadOnlyCollection<PivotField>(pivot.RowFields.Where(f => f != pivot.DataPivotField).ToList());
        columnFieldsWithoutData = new ReadOnlyCollection<PivotField>(pivot.ColumnFields.Where(f => f != pivot.DataPivotField).ToList());

        dataInRows = pivot.RowFields.Contains(pivot.DataPivotField);
        dataInColumns = pivot.ColumnFields.Contains(pivot.DataPivotField);
        // Column-only means the data field is on neither axis, there are no row fields, and there
        // is at least one column field.
        columnOnlyLayout = !IsDataInRows() && !IsDataInColumns() && pivot.RowFields.Count == 0 && pivot.ColumnFields.Count > 0;
        // This reads the flags assigned just above, so the order of these assignments matters.
        // Compact is every case with no data field on an axis that is not column-only, including a
        // table with no row or column fields at all.
        compactLayout = !IsDataInRows() && !IsDataInColumns() && !IsColumnOnlyLayout();

        layoutInfo = new PivotItemIndexMap(pivot);
    }

    public PivotTable GetPivotTable() => pivotTable;
    public ReadOnlyCollection<PivotField> GetRowFieldsWithoutData() => rowFieldsWithoutData;
    public ReadOnlyCollection<PivotField> GetColumnFieldsWithoutData() => columnFieldsWithoutData;
    public IFactory2 GetLayoutInfo() => layoutInfo;
    public bool HasDataOrColumnOnly() => IsDataInRows() || IsColumnOnlyLayout();
    public bool IsDataInRows() => dataInRows;
    public bool IsColumnOnlyLayout() => columnOnlyLayout;
    public bool HasDataInAxes() => IsDataInColumns() || IsCompactLayout();
    public bool IsDataInColumns() => dataInColumns;
    public bool IsCompactLayout() => compactLayout;
    /// <summary>
    /// The date system is read from the workbook reached through the pivot table, so 1904 dates
    /// follow the owning file.
    /// </summary>
    public bool Uses1904DateSystem() => GetPivotTable().ctep().ctfv().Parent.Use1904DateSystem;

    public object FormatItemValue(PivotItem pivotItem)
    {
        return FormatItemValue(pivotItem.Value, pivotItem.PivotField.NumberFormat);
    }

    public object FormatItemValue(object value, string numberFormat)
    {
        // An empty format, or one equal to this label ignoring case, leaves the value exactly as
        // given.
        if (string.IsNullOrEmpty(numberFormat) || numberFormat.Equals(StringTable.GetLabel(-535504644), StringComparison.OrdinalIgnoreCase))
            return value;

        return NumberFormatFactory.CreateFormattedValue(value, numberFormat, Uses1904DateSystem(), false);
    }

    public IEnumerable<Filter> GetFilters() => GetPivotTable().Filter.PivotFilters.Select(f => f.Filter);
}
