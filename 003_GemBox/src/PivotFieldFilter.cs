/*
 * Passes on only the chart contexts whose value for one pivot field matches a visible, selected
 * item of that field. Items are indexed by key once, at construction. Queries and enumeration go
 * to the inner collection, and FindFilterFor returns this wrapper for its own field.
 */
using System;
using System.Collections.Generic;
using GemBox.Spreadsheet.PivotTables;

internal sealed class PivotFieldFilter : IPivotItemCollection
{
    readonly PivotTableLayout layout;
    readonly PivotField field;
    readonly IPivotItemCollection inner; // receives the values that pass the filter
    readonly IPivotItemCollection blank; // second collection created by the same factory
    readonly Dictionary<WorksheetItem, PivotItem> itemsByKey = new Dictionary<WorksheetItem, PivotItem>(); // all items of the field by key

    public PivotFieldFilter(PivotTableLayout a, PivotField b, Func<IPivotItemCollection> c)
    {
        layout = a;
        field = b;
        inner = c();
        // The factory is called twice, so inner and blank are separate collections.
        blank = c();

        // When two items share a key, the later one replaces the earlier.
        foreach (var item in field.PivotItems)
            itemsByKey[item.GetKey()] = item;
    }

    public void Add(ChartContext a)
    {
        var pivotValue = layout.GetLayoutInfo().GetFieldValue(a, field.GetSourceIndex());
        // A context with no value for the field is dropped rather than sent to blank.
        if (pivotValue == null) return;

        // filter out hidden items
        if (!itemsByKey.TryGetValue(pivotValue, out PivotItem pivotItem)) return;
        // A value with no matching item is dropped before the hidden checks run.
        if (pivotItem.Hidden || pivotItem.IsHiddenByFilter()) return;

        // filter out not selected items
        if (field.CurrentPageItem != null && field.CurrentPageItem != pivotItem) return;

        // A context reaches inner only when no page item is selected or the selected item is this
        // one.
        inner.Add(a);
    }

    public bool IsEmpty() => inner.IsEmpty();

    public INodeLink Find(PivotFieldSelection a, Predicate<ChartContext> b = null) => inner.Find(a, b);
    public IEnumerable<PivotTableBuilder2> GetItems()
    {
        // Because this is an iterator, inner's items are not requested until enumeration starts.
        using var enm = inner.GetItems().GetEnumerator();
        while (enm.MoveNext())
            yield return enm.Current;
    }

    public IPivotItemCollection GetBlankCollection() => blank;

    public IPivotItemCollection FindFilterFor(PivotField a, PivotFieldSelection b)
    {
        if (field == a)
            return this;

        // Any other field is looked up through inner, so the search continues down the chain of
        // nested filters.
        return inner.FindFilterFor(a, b);
    }
}
