/*
 * Groups pivot items by data field: one item collection per pivot field, built from the shared
 * factory, plus a separate default collection. Contexts added to the store go to every per-field
 * collection, and lookups are routed by the selected field. GetItems flattens all per-field
 * collections into row builders, optionally prepending a header per field and a label cell per
 * item, depending on the layout and on the default collection's type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GemBox.Spreadsheet.PivotTables;

internal sealed class PivotFieldStore : IPivotItemCollection
{
    private readonly PivotTableLayout layout;
    private readonly ReadOnlyCollection<PivotField> pivotFields;
    private readonly IPivotItemCollection defaultCollection;
    /// <summary>
    /// Keyed by field, so a field passed twice to the constructor ends up with a single entry,
    /// because the indexer assignment overwrites the earlier collection.
    /// </summary>
    private readonly IDictionary<PivotField, IPivotItemCollection> collections = new Dictionary<PivotField, IPivotItemCollection>();

    public PivotFieldStore(PivotTableLayout layout, IEnumerable<PivotField> fields, Func<IPivotItemCollection> createCollection)
    {
        this.layout = layout;
        this.pivotFields = new ReadOnlyCollection<PivotField>(fields.ToList());
        // The default collection is created apart from the per-field ones and is never fed by Add;
        // it is only inspected for its type when deciding headers and labels.
        this.defaultCollection = createCollection();
        foreach (PivotField field in this.GetPivotFields())
        {
            this.collections[field] = createCollection();
        }
    }

    public ReadOnlyCollection<PivotField> GetPivotFields()
    {
        return this.pivotFields;
    }

    public void Add(ChartContext context)
    {
        foreach (IPivotItemCollection collection in this.collections.Values)
        {
            collection.Add(context);
        }
    }

    public bool IsEmpty()
    {
        // With no fields this returns true, since All over an empty sequence is true.
        return this.collections.Values.All(collection => collection.IsEmpty());
    }

    public INodeLink Find(PivotFieldSelection selection, Predicate<ChartContext> predicate = null)
    {
        // The indexer throws KeyNotFoundException when the selected field was not among the fields
        // given to the constructor.
        return this.collections[selection.GetPivotField()].Find(selection, predicate);
    }

    public IEnumerable<PivotTableBuilder2> GetItems()
    {
        foreach (KeyValuePair<PivotField, IPivotItemCollection> entry in this.collections)
        {
            if (this.NeedsFieldHeader())
            {
                yield return new PivotTableBuilder2().WithDataField(entry.Key).WithRowGrandTotals(false).PrependSort(new CellValueBuilder().WithValue(entry.Key.Name).Build());
            }

            // Marks the first item of each field, so only that item can keep the field name when
            // later items of the same field get an empty label.
            bool isFirst = true;
            foreach (PivotTableBuilder2 item in entry.Value.GetItems())
            {
                PivotTableBuilder2 builder = item.WithRowFields(new DataPointField(entry.Key.Function)).WithDataField(entry.Key);
                if (this.NeedsFieldLabel())
                {
                    string label;
                    // Example: if the default collection is not a PivotItemCollection and the
                    // layout is not data or column only, the first item is labelled with the field
                    // name and every following item of that field gets an empty string.
                    if ((!(this.DefaultCollection is PivotItemCollection) || this.collections.Count <= 0) && (!isFirst || this.layout.HasDataOrColumnOnly()))
                    {
                        label = string.Empty;
                    }
                    else
                    {
                        label = entry.Key.Name;
                    }

                    // In data-or-column-only layouts the label cell runs across; otherwise it runs
                    // down.
                    CellNavigation navigation = this.layout.HasDataOrColumnOnly() ? CellNavigation.Across : CellNavigation.Down;
                    builder.PrependSort(new CellValueBuilder().WithValue(label).WithKind(navigation).Build());
                }

                isFirst = false;
                yield return builder;
            }
        }
    }

    private bool NeedsFieldHeader()
    {
        if (!(this.DefaultCollection is DataItemCollection))
        {
            return false;
        }
        return this.layout.HasDataOrColumnOnly();
    }

    private bool NeedsFieldLabel()
    {
        if (this.layout.HasDataOrColumnOnly())
        {
            return true;
        }
        if (this.collections.Count > 1)
        {
            return true;
        }
        // With no column fields besides data, each item needs its field name to tell the fields
        // apart.
        if (!this.layout.HasDataOrColumnOnly() && this.layout.GetColumnFieldsWithoutData().Count == 0)
        {
            return true;
        }
        return false;
    }

    public IPivotItemCollection DefaultCollection
    {
        get { return this.defaultCollection; }
    }

    public IPivotItemCollection GetChildCollection(PivotField field, PivotFieldSelection selection)
    {
        if (this.collections.Count == 0)
        {
            return null;
        }
        // Child lookup uses only the first collection the dictionary enumerates; the other fields'
        // collections are not consulted.
        return this.collections.Values.First().GetChildCollection(field, selection);
    }
}
