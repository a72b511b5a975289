/*
 * Gathers ChartContext items, and in Find turns each one that passes an optional filter into a
 * worksheet item through the layout's info. The non-null results are collected in an INodeLink
 * taken from the selection's effective key.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet.PivotTables;

internal sealed class PivotItemCollection : IPivotItemCollection
{
    private readonly PivotTableLayout layout;

    private System.Collections.Generic.List<ChartContext> items = new System.Collections.Generic.List<ChartContext>();

    public PivotItemCollection(PivotTableLayout layout)
    {
        this.layout = layout;
    }

    public bool IsEmpty() =>
        items.Count == 0;

    public void Add(ChartContext item) =>
        items.Add(item);

    /// <summary>
    /// Throws ArgumentException when the selection has any source fields; a null filter accepts
    /// every item.
    /// </summary>
    public INodeLink Find(PivotFieldSelection selection, System.Predicate<ChartContext> filter = null)
    {
        if (selection.GetSourceFields().Count > 0)
        {
            throw new System.ArgumentException(StringTable.GetLabel(-535045566));
        }

        INodeLink link = selection.GetEffectiveKey().__nd79c98f557ae4eb790591791();
        foreach (ChartContext item in items)
        {
            if (filter == null || filter(item))
            {
                // Items that map to no worksheet item are skipped.
                WorksheetItem worksheetItem = layout.GetLayoutInfo().__ne071ac979366b27ae0ad0875(item, selection.GetPivotField().ctbd());
                if (worksheetItem != null)
                {
                    link.Add(worksheetItem);
                }
            }
        }

        return link;
    }

    /// <summary>
    /// Yields one new PivotTableBuilder2 on each enumeration, whatever items are stored.
    /// </summary>
    public global::System.Collections.Generic.IEnumerable<PivotTableBuilder2> GetItems()
    {
        yield return new PivotTableBuilder2();
    }

    /// <summary>
    /// This member and the next always return null, whatever their arguments.
    /// </summary>
    public IPivotItemCollection __nacc7ba1915851b7ce0a74c20() => null;

    public IPivotItemCollection __nf6c76ddef7cc1fb90d781e61(GemBox.Spreadsheet.PivotTables.PivotField field, PivotFieldSelection selection) => null;
}
