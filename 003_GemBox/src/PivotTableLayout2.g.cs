using System;
using System.Collections.Generic;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.PivotTables;
internal sealed class PivotTableLayout2 : IPivotItemCollection
{
    private readonly PivotTableLayout layout;
    private readonly GemBox.Spreadsheet.PivotTables.PivotTable pivotTable;
    private readonly IPivotItemCollection items;
    private readonly IPivotItemCollection secondaryItems;
    public PivotTableLayout2(PivotTableLayout layout, Func<IPivotItemCollection> createItems)
    {
        this.layout = layout;
        pivotTable = layout.GetPivotTable();
        items = createItems.Invoke();
        secondaryItems = createItems.Invoke();
    }

    public void Add(ChartContext context)
        => items.Add(context);

    public bool IsEmpty()
        => items.IsEmpty();

    public INodeLink Find(PivotFieldSelection selection, Predicate<ChartContext>? predicate = null)
        => items.Find(selection, predicate);

    public IEnumerable<PivotTableBuilder2> GetItems()
    {
        foreach (var item in items.GetItems())
            yield return item;

        if (!HasFields())
            yield break;

        if (HasRowFields() && !pivotTable.ColumnGrandTotals)
            yield break;

        if (HasColumnFields() && !pivotTable.RowGrandTotals)
            yield break;

        if (PivotNodeHelper.HasDataFieldNode(this))
        {
            foreach (var dataField in pivotTable.DataFields)
                yield return new PivotTableBuilder2().WithDataField(dataField).WithRowFields(new DataPointField(dataField.Function)).PrependSort(new CellValueBuilder().WithValue(
                    pivotTable.DataFields.Count > 1 ? string.Concat(StringTable.GetLabel(-535044804), dataField.Name) : StringTable.GetLabel(-535044854)).Build());
        }
        else
        {
            yield return new PivotTableBuilder2().PrependSort(new CellValueBuilder().WithValue(StringTable.GetLabel(-535044854)).Build());
        }
    }

    private bool HasColumnFields()
        => PivotNodeHelper.AnyNode(this, static node => node is PivotFieldNode field && !field.IsRowField());

    private bool HasRowFields()
        => PivotNodeHelper.AnyNode(this, static node => node is PivotFieldNode field && field.IsRowField());

    private bool HasFields()
        => PivotNodeHelper.AnyNode(this, static node => node is PivotFieldNode);

    public IPivotItemCollection GetSecondaryItems()
        => secondaryItems;

    public IPivotItemCollection GetChild(PivotField field, PivotFieldSelection selection)
        => items.GetChild(field, selection);
}
