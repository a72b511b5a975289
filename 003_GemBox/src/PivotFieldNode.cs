/*
 * Builds one level of a pivot-table tree for a single field. Contexts passed to Add are grouped by
 * this field's item key into child collections, which are created on first use and build the
 * deeper levels. GetItems walks the visible items in sorted order and emits row builders for
 * header, detail, subtotal and blank rows, following the field's layout form, collapse state and
 * subtotal flags. Find and FindNode descend through the children by the selection's leading keys.
 * Value filters and value sorting get aggregated numbers by calling Find on the children. The
 * child factory is called once in the constructor to make NextLevel, and once more for each new
 * key seen by Add.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.PivotTables;

internal sealed class PivotFieldNode
    :
        IPivotItemCollection
{
    private readonly PivotTableLayout layout;
    /// <summary>
    /// Only the table's filters whose Field is this field; fixed at construction, so filters added
    /// later are not seen.
    /// </summary>
    private readonly List<PivotFilter> filters;

    private readonly PivotField field;
    private readonly Func<IPivotItemCollection> childFactory;
    /// <summary>
    /// One child per item key that has received at least one context; items with no data never get
    /// an entry here.
    /// </summary>
    private readonly Dictionary<WorksheetItem, IPivotItemCollection> children = new Dictionary<WorksheetItem, IPivotItemCollection>();
    /// <summary>
    /// A separate instance from the factory, never filled with data; the code only tests its type
    /// to decide labels, collapsing and header rows.
    /// </summary>
    private readonly IPivotItemCollection nextLevel;
    /// <summary>
    /// Maps each item key to its PivotItem; if two items share a key, the later one wins.
    /// </summary>
    private readonly Dictionary<WorksheetItem, PivotItem> itemsByKey = new Dictionary<WorksheetItem, PivotItem>();

    public PivotFieldNode(PivotTableLayout tableLayout, PivotField pivotField, Func<IPivotItemCollection> createChild)
    {
        layout = tableLayout;
        field = pivotField;
        childFactory = createChild;

        nextLevel = createChild();
        filters = layout.GetPivotTable().Filter.PivotFilters.Where(f => f.Field == field).ToList();
        foreach(PivotItem item in field.PivotItems)
        {
            itemsByKey[item.GetItemKey()] = item;
        }
    }

    /// <summary>
    /// Only row fields use their own layout form; any other field is treated as Tabular.
    /// </summary>
    internal PivotFieldLayoutForm EffectiveLayoutForm()
    {
        if(!IsRowField())
        {
            return PivotFieldLayoutForm.Tabular;
        }

        return field.LayoutForm;
    }

    public void Add(ChartContext context)
    {
        // Maps the context to this field's item key through the table's layout factory.
        WorksheetItem key = layout.GetLayoutInfo().Create(context, field.GetCacheKey());
        PivotItem item;
        // Contexts whose key is null or matches no item of this field are dropped silently, as are
        // contexts for hidden items.
        if(key == null || !itemsByKey.TryGetValue(key, out item))
        {
            return;
        }
        if(item.Hidden)
        {
            return;
        }
        if(!children.ContainsKey(key))
        {
            children[key] = childFactory();
        }
        children[key].Add(context);
    }

    /// <summary>
    /// True when every child is empty, and also when there are no children at all.
    /// </summary>
    [SpecialName]
    public bool IsEmpty()
    {
        return children.Values.All(child => child.IsEmpty());
    }

    /// <summary>
    /// Returns the child's result for the selection's first key, or merges the results of all
    /// unfiltered children, passing the selection on without its first element.
    /// </summary>
    public INodeLink Find(PivotFieldSelection selection, Predicate<ChartContext> filter = null)
    {
        // In this branch every child that survives this field's filters contributes, so
        // filtered-out items are left out of the aggregate.
        if(selection.HasNoFields())
        {
            var results = children
                .Where(entry => !IsFilteredOut(entry.Key))
                .Select(entry => entry.Value.Find(SequenceExtensions2.WithoutFirst(selection), filter))
                .ToList();

            var result = selection.GetEffectiveKey().CreateResult();

            foreach(INodeLink childResult in results)
            {
                result.Merge(childResult);
            }

            return result;
        }

        IPivotItemCollection child;
        // A key with no child gives a fresh result from the selection's effective key instead of
        // null.
        if(!children.TryGetValue(selection.GetSourceFields()[0], out child))
        {
            return selection.GetEffectiveKey().CreateResult();
        }

        return child.Find(SequenceExtensions2.WithoutFirst(selection), filter);
    }

    /// <summary>
    /// Yields the rows of each visible item in turn; with a page break on a row field, only the
    /// last row of each item except the final item is marked. For example, with three items only
    /// items 0 and 1 get the mark.
    /// </summary>
    public IEnumerable<PivotTableBuilder2> GetItems()
    {
        List<PivotItem> items = GetVisibleItems().ToList();

        for(int itemIndex = 0; itemIndex < items.Count; itemIndex++)
        {
            List<PivotTableBuilder2> rows = GetItemRows(items[itemIndex]).ToList();

            for(int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                if(itemIndex < items.Count - 1 &&
                    rowIndex == rows.Count - 1 &&
                    field.InsertPageBreak &&
                    IsRowField())
                {
                    yield return rows[rowIndex].WithHeaders(true);
                }
                else
                {
                    yield return rows[rowIndex];
                }
            }
        }
    }

    /// <summary>
    /// Row order for one item: header rows, then detail rows from the child unless collapsed, then
    /// subtotal rows, then an optional blank row.
    /// </summary>
    private IEnumerable<PivotTableBuilder2> GetItemRows(PivotItem item)
    {
        IPivotItemCollection child;
        // No child means the item is listed only because ShowAll is set, so it gets a single row
        // labelled with the item and no row grand total.
        if(!children.TryGetValue(item.GetItemKey(), out child))
        {
            yield return new PivotTableBuilder2()
                .AddFilter(item.GetItemKey())
                .WithRowGrandTotals(false)
                .PrependSort(new CellValueBuilder().FromPivotItem(item).Build());
            yield break;
        }

        if(ShowsHeaderRows(item))
        {
            bool isFirstRow = true;
            foreach(PivotTableBuilder2 row in GetHeaderRows(item.GetItemKey()))
            {
                CellValueBuilder label = new CellValueBuilder();
                // Only the first header row carries the item's value; later rows get an empty
                // label cell.
                if(isFirstRow)
                {
                    label.FromPivotItem(item);
                }

                label.WithKind(EffectiveLayoutForm() != PivotFieldLayoutForm.Compact ? CellNavigation.NextCell : CellNavigation.Tab);
                yield return row.PrependSort(label.Build());
                isFirstRow = false;
            }
        }

        // Each child row is filtered by this item's key, and this level's label is prepended to
        // its sort keys.
        if(!IsCollapsed(item))
        {
            bool isFirstRow = true;
            foreach(PivotTableBuilder2 row in child.GetItems())
            {
                yield return row
                    .PrependFilter(item.GetItemKey())
                    .PrependSort(CreateItemLabel(item, isFirstRow));
                isFirstRow = false;
            }
        }

        foreach(PivotTableBuilder2 row in GetSubtotalRows(item))
        {
            yield return row;
        }

        // The blank separator row has both grand totals turned off.
        if(field.InsertBlankRow && IsRowField())
        {
            yield return new PivotTableBuilder2().WithRowGrandTotals(false).WithColumnGrandTotals(false);
        }
    }

    /// <summary>
    /// Items keep the field's order, keeping those with data (or all items when ShowAll is set)
    /// that pass every filter; they are then sorted if sort options exist.
    /// </summary>
    private List<PivotItem> GetVisibleItems()
    {
        List<PivotItem> items = field.PivotItems
            .Where(item => field.ShowAll || children.ContainsKey(item.GetItemKey()))
            .Where(IsVisible)
            .ToList();

        if(field.SortOptions == null)
        {
            return items;
        }

        // Without a data field, items are sorted by key; the sign flip reverses the order when
        // Descending is set.
        if(field.SortOptions.DataField == null)
        {
            items.Sort((x, y) =>
                (field.SortOptions.Descending ? -1 : 1) *
                EntryComparer.GetInstance().Compare(x.GetItemKey(), y.GetItemKey()));
        }
        else
        {
            // With a data field, items are sorted by their aggregated value, computed once by the
            // comparer.
            items.Sort(new ItemValueComparer(items, field.SortOptions, this));
        }

        return items;
    }

    /// <summary>
    /// Compact and Outline show the item value only when the next level is a PivotItemCollection.
    /// Tabular shows it on the item's first row only. Compact moves by Tab, the others by NextCell.
    /// </summary>
    private PivotItem2 CreateItemLabel(PivotItem item, bool isFirstRow)
    {
        CellValueBuilder label = new CellValueBuilder();

        PivotFieldLayoutForm layoutForm = EffectiveLayoutForm();

        switch(layoutForm)
        {
            case PivotFieldLayoutForm.Compact:
            {
                if(NextLevel() is PivotItemCollection)
                {
                    label.FromPivotItem(item);
                }

                label.WithKind(CellNavigation.Tab);

                break;
            }
            case PivotFieldLayoutForm.Outline:
            {
                if(NextLevel() is PivotItemCollection)
                {
                    label.FromPivotItem(item);
                }

                label.WithKind(CellNavigation.NextCell);

                break;
            }
            case PivotFieldLayoutForm.Tabular:
            {
                if(isFirstRow)
                {
                    label.FromPivotItem(item);
                }

                label.WithKind(CellNavigation.NextCell);

                break;
            }
            default:
            {
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535044742) + EffectiveLayoutForm());
            }
        }

        return label.Build();
    }

    /// <summary>
    /// Returns true as soon as any of this field's filters rejects the item; with no filters it
    /// returns false.
    /// </summary>
    private bool IsFilteredOut(PivotItem item)
    {
        foreach(PivotFilter filter in filters)
        {
            // A filter without a measure field tests the item itself, through its context in the
            // layout.
            if(filter.MeasureField == null)
            {
                if(!filter.Filter.IsMatch(new FilterItemContext(item, layout)))
                {
                    return true;
                }

                continue;
            }
            IPivotItemCollection child;
            // A value filter rejects any item with no data, since there is no value to test.
            if(!children.TryGetValue(item.GetItemKey(), out child))
            {
                return true;
            }
            PivotFieldSelection selection = new PivotFieldSelection(new List<WorksheetItem>(), 
                new List<PivotItem2>(), 
                filter.MeasureField, 
                new DataPointField(filter.MeasureField.Function),
                null,
                true,
                true,
                false);
            // Aggregates the measure over the item's whole subtree. The selection has no keys, so
            // the child merges all its branches.
            object value = child.Find(selection).Variance();

            if(!filter.Filter.IsMatch(
                new CellValue5(value, field.NumberFormat, layout.Uses1904DateSystem())))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A key that is not one of this field's items is never treated as filtered out.
    /// </summary>
    private bool IsFilteredOut(WorksheetItem key)
    {
        return itemsByKey.TryGetValue(key, out PivotItem item) && IsFilteredOut(item);
    }

    /// <summary>
    /// The Collapsed flag is ignored when the next level is a PivotItemCollection.
    /// </summary>
    private bool IsCollapsed(PivotItem item)
    {
        return item.Collapsed && !(NextLevel() is PivotItemCollection);
    }

    /// <summary>
    /// Precondition: the item must have a child, because the indexer below throws for a missing
    /// key; GetItemRows calls this only after finding one.
    /// </summary>
    private bool ShowsHeaderRows(PivotItem item)
    {
        if(EffectiveLayoutForm() == PivotFieldLayoutForm.Tabular && !IsCollapsed(item))
        {
            return false;
        }

        if(NextLevel() is PivotItemCollection)
        {
            return false;
        }

        // No header rows if the nested field has nothing left to show once hidden and filtered
        // items are removed.
        if(children[item.GetItemKey()] is PivotFieldNode child && !child.HasUnfilteredItems())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Yields the rows shown on the item's header line. Their form depends on whether a subtotal
    /// row follows, whether the item is collapsed, and which subtotal flags are set.
    /// </summary>
    private IEnumerable<PivotTableBuilder2> GetHeaderRows(WorksheetItem key)
    {
        // If a separate subtotal row will follow, or there are no subtotals, the header is a plain
        // item row without a row grand total.
        if(ShowsSubtotal(itemsByKey[key]) || field.Subtotals == PivotFieldSubtotalTypes.None)
        {
            yield return new PivotTableBuilder2().AddFilter(key).WithRowGrandTotals(false);
            yield break;
        }

        // A collapsed item with data fields found further down gets one row per data field,
        // labelled with that field's name. Non-Tabular layouts also get a plain row ahead of them.
        if(IsCollapsed(itemsByKey[key]))
        {
            PivotFieldStore store = (PivotFieldStore)PivotNodeHelper.FindLevel(this, level => level is PivotFieldStore);

            if(store != null)
            {
                if(EffectiveLayoutForm() != PivotFieldLayoutForm.Tabular)
                {
                    yield return new PivotTableBuilder2().AddFilter(key).WithRowGrandTotals(false);
                }

                foreach(PivotField dataField in store.GetPivotFields())
                {
                    yield return new PivotTableBuilder2()
                        .AddFilter(key)
                        .WithDataField(dataField)
                        .WithColumnFields(new DataPointField(dataField.Function))
                        .PrependSort(new CellValueBuilder().WithValue(dataField.Name).Build());
                }
            }
            else
            {
                yield return new PivotTableBuilder2().AddFilter(key);
            }

            yield break;
        }

        // Automatic subtotals show in the header row itself as a normal filtered row.
        if(field.Subtotals == PivotFieldSubtotalTypes.Automatic)
        {
            yield return new PivotTableBuilder2().AddFilter(key);
            yield break;
        }

        // With a single custom subtotal and no separate subtotal row, the header uses the first
        // calculation type from the flags.
        yield return new PivotTableBuilder2()
            .AddFilter(key)
            .WithColumnFields(new DataPointField(SubtotalHelper.GetCalculationTypes(field.Subtotals).First()));
    }

    /// <summary>
    /// Yields nothing when subtotals are hidden for this node or the item shows none. Otherwise it
    /// yields one row per calculation type, and per data field when data fields are nested below.
    /// </summary>
    private IEnumerable<PivotTableBuilder2> GetSubtotalRows(PivotItem item)
    {
        if(PivotNodeHelper.IsSubtotalHidden(this))
        {
            yield break;
        }

        if(!ShowsSubtotal(item))
        {
            yield break;
        }

        if(PivotNodeHelper.HasNestedDataFields(this))
        {
            // Automatic subtotals with nested data fields add one row per data field, using that
            // field's own function, before the rows for the listed calculation types.
            if(field.Subtotals == PivotFieldSubtotalTypes.Automatic)
            {
                foreach(PivotField dataField in field.PivotTable.DataFields)
                {
                    yield return new PivotTableBuilder2()
                        .AddFilter(item.GetItemKey())
                        .WithDataField(dataField)
                        .WithRowFields(new DataPointField(dataField.Function))
                        .PrependSort(CreateSubtotalLabel(item, dataField.Function, dataField));
                }
            }

            foreach(PivotFieldCalculationType calculationType in SubtotalHelper.GetCalculationTypes(field.Subtotals))
            {
                foreach(PivotField dataField in field.PivotTable.DataFields)
                {
                    yield return new PivotTableBuilder2()
                        .AddFilter(item.GetItemKey())
                        .WithDataField(dataField)
                        .WithColumnFields(new DataPointField(calculationType))
                        .PrependSort(CreateSubtotalLabel(item, calculationType, dataField));
                }
            }

            yield break;
        }

        // Without nested data fields, Automatic gives a single row whose label has no function
        // name.
        if(field.Subtotals == PivotFieldSubtotalTypes.Automatic)
        {
            yield return new PivotTableBuilder2()
                .AddFilter(item.GetItemKey())
                .PrependSort(CreateSubtotalLabel(item, null, null));
            yield break;
        }

        foreach(PivotFieldCalculationType calculationType in SubtotalHelper.GetCalculationTypes(field.Subtotals))
        {
            yield return new PivotTableBuilder2()
                .AddFilter(item.GetItemKey())
                .WithColumnFields(new DataPointField(calculationType))
                .PrependSort(CreateSubtotalLabel(item, calculationType, null));
        }
    }

    /// <summary>
    /// The label is the item's formatted value plus a suffix. The suffix's form depends on how many
    /// data fields the nearest PivotFieldStore level has and how many subtotal functions are set.
    /// </summary>
    private PivotItem2 CreateSubtotalLabel(PivotItem item, PivotFieldCalculationType? calculationType, PivotField dataField)
    {
        var store = 
            PivotNodeHelper.FindLevel(
            this, level => level is PivotFieldStore)
            as PivotFieldStore;

        // With no PivotFieldStore below this node, the count is 0, so the shortest label forms are
        // chosen.
        int dataFieldCount = store != null ? store.GetPivotFields().Count : 0;
        object itemValue = layout.FormatItemValue(item);

        // Automatic with zero or one data field yields just the item value and a fixed suffix.
        if(field.Subtotals == PivotFieldSubtotalTypes.Automatic && dataFieldCount < 2)
        {
            return new CellValueBuilder().WithValue(itemValue + StringTable.GetLabel(-535044966)).Build();
        }

        // With one data field, one calculation type and an explicit calculation, the label names
        // that calculation.
        if(dataFieldCount < 2 && SubtotalHelper.GetCalculationTypes(field.Subtotals).Count() < 2 && calculationType.HasValue)
        {
            return new CellValueBuilder().WithValue(itemValue + StringTable.GetLabel(-535622646) + SubtotalHelper.GetCalculationName(calculationType.Value)).Build();
        }

        // With no data field passed, the label uses the first data field, or none if the table
        // has no data fields.
        dataField = dataField ?? field.PivotTable.DataFields.FirstOrDefault();
        
        // Automatic subtotals use the data field's custom caption if it has one. Otherwise the
        // name is the calculation, or the data field's own function, and the source name is
        // appended only when the store has data fields.
        string caption = field.Subtotals == PivotFieldSubtotalTypes.Automatic && !string.IsNullOrEmpty(dataField.CustomCaption) ? 
            dataField.CustomCaption : 
            SubtotalHelper.GetCalculationName(calculationType ?? dataField.Function) + (dataFieldCount > 0 ? StringTable.GetLabel(-535728240) + dataField.SourceName : string.Empty);

        return new CellValueBuilder().WithValue(itemValue + StringTable.GetLabel(-535622646) + caption).Build();
    }

    /// <summary>
    /// The checks run in order: no subtotals, then collapsed items, then multiple functions, then
    /// Tabular layout, then nested data fields.
    /// </summary>
    private bool ShowsSubtotal(PivotItem item)
    {
        if(field.Subtotals == PivotFieldSubtotalTypes.None)
        {
            return false;
        }

        if(IsCollapsed(item))
        {
            return false;
        }

        if(HasMultipleSubtotals())
        {
            return true;
        }

        if(EffectiveLayoutForm() == PivotFieldLayoutForm.Tabular)
        {
            return true;
        }

        return 
            PivotNodeHelper
            .HasNestedDataFields(this);
    }

    private bool HasMultipleSubtotals()
    {
        // Clearing the lowest set bit leaves a nonzero value only when two or more flags are set.
        // For example, 6 & 5 = 4 gives true, 4 & 3 = 0 gives false, and 0 gives false.
        return ((int)field.Subtotals & ((int)field.Subtotals - 1)) != 0;
    }

    public bool IsRowField()
    {
        return field.PivotTable.RowFields.Contains(field);
    }

    /// <summary>
    /// Returns the factory-made instance held since construction, not any of the children.
    /// </summary>
    [SpecialName]
    public IPivotItemCollection NextLevel()
    {
        return nextLevel;
    }

    /// <summary>
    /// Returns this node when the field matches; otherwise it follows the selection's first key
    /// into that child, or returns null when the key is absent or has no child.
    /// </summary>
    public IPivotItemCollection FindNode(PivotField pivotField, PivotFieldSelection selection)
    {
        if(field == pivotField)
        {
            return this;
        }

        WorksheetItem key = selection.GetSourceFields().FirstOrDefault();

        if(key == null || 
            !children.TryGetValue(key, out IPivotItemCollection child))
        {
           return null;
        }
        return child.FindNode(pivotField, SequenceExtensions2.WithoutFirst(selection));
    }

    /// <summary>
    /// Items that received data, in the field's own order, ignoring Hidden and filters.
    /// </summary>
    public IList<PivotItem> GetItemsWithNodes()
    {
        return field.PivotItems
            .Where(item => children.ContainsKey(item.GetItemKey()))
            .ToList();
    }

    /// <summary>
    /// True if any item with data is neither hidden nor filtered out.
    /// </summary>
    public bool HasUnfilteredItems()
    {
        foreach(PivotItem item in field.PivotItems.Where(HasNode))
        {
            if(!item.Hidden && !IsFilteredOut(item))
            {
                return true;
            }
        }

        return false;
    }

    private bool IsVisible(PivotItem item)
    {
        return !IsFilteredOut(item);
    }

    private bool HasNode(PivotItem item)
    {
        return children.ContainsKey(item.GetItemKey());
    }

    /// <summary>
    /// Orders items by one aggregated value each, computed in the constructor, so sorting does not
    /// run Find repeatedly.
    /// </summary>
    private sealed class ItemValueComparer :
        IComparer<PivotItem>
    {
        private readonly PivotTableSortOptions options;

        private readonly Dictionary<PivotItem, double> values =
            new Dictionary<PivotItem, double>();

        public ItemValueComparer(IList<PivotItem> items, PivotTableSortOptions sortOptions,
            PivotFieldNode node)
        {
            options = sortOptions;
            PivotFieldSelection selection = new PivotFieldSelection(new List<WorksheetItem>(), 
                new List<PivotItem2>(), 
                sortOptions.DataField,
                new DataPointField(sortOptions.DataField.Function),
                null,
                true,
                true,
                false);
            Predicate<ChartContext> filter = CreateFilter(node.layout.GetLayoutInfo(), sortOptions);
            foreach(PivotItem item in items)
            {
                IPivotItemCollection child;
                // Items with no child, or whose aggregate is null, get double.MinValue, so they
                // sort first when ascending and last when descending.
                object value = node.children.TryGetValue(item.GetItemKey(), out child)
                    ? child.Find(selection, filter).Variance()
                    : null;

                // The aggregate is converted with invariant culture, so string values are parsed
                // the same way in every locale.
                values[item] = Convert.ToDouble(value ?? double.MinValue, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Returns null, meaning no restriction, when the sort options name no items. Otherwise a
        /// context passes only if, for every named item, the context's key for that item's field
        /// equals the item's key.
        /// </summary>
        private static Predicate<ChartContext> CreateFilter(IFactory2 factory,
            PivotTableSortOptions sortOptions)
        {
            if(sortOptions.PivotItems.Count == 0)
            {
                return null;
            }

            return context =>
            {
                foreach(PivotItem sortItem in sortOptions.PivotItems)
                {
                    WorksheetItem actual = factory.Create(
                        context, sortItem.PivotField.GetCacheKey());

                    WorksheetItem expected = sortItem.GetItemKey();

                    if(actual != expected)
                    {
                        return false;
                    }
                }

                return true;
            };
        }

        public int Compare(PivotItem x, PivotItem y)
        {
            // Any item not seen by the constructor, or a null argument, throws instead of being
            // given a position.
            if(x == null ||
                y == null ||
                !values.TryGetValue(x, out double first) ||
                !values.TryGetValue(y, out double second))
            {
                throw new InvalidOperationException(StringTable.GetLabel(-535044823));
            }

            return (options.Descending ? -1 : 1) * first.CompareTo(second);
        }
    }
}
