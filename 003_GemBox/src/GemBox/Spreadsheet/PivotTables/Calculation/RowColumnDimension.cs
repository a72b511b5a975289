/*
 * Forms one row or column field level of the pivot dimension tree. Add sorts each record into a
 * child dimension keyed by the record's cache item for this field, creating children lazily.
 * GetValue walks a vector's dimension path one level at a time, merging all visible children when
 * the vector asks for this level's total. IterateVectorBuilders produces the layout for this
 * field: for each visible, filtered and optionally sorted item it can emit header rows, the child
 * rows with prefixed dimension and label, subtotal rows and blank rows. Which of these appear
 * depends on the layout form, subtotal settings, collapsed state and whether deeper row or column
 * levels exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet.PivotTables.Calculation.Aggregators;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
  internal class RowColumnDimension : IDimension
  {
    private readonly PivotTableContext pivotTableContext;
    private readonly IList<PivotFilter> pivotFilters;
    private readonly PivotField field;

    /// <summary>
    /// Column fields are always laid out as Tabular; only row fields use the field's own layout
    /// form.
    /// </summary>
    internal PivotFieldLayoutForm LayoutForm => IsRowDimension() ? field.LayoutForm : PivotFieldLayoutForm.Tabular;

    /// <summary>
    /// Holds only items that received at least one record, so "has a child" means "has data"
    /// throughout this class.
    /// </summary>
    private readonly IDictionary<PivotCacheItem, IDimension> children = new Dictionary<PivotCacheItem, IDimension>();
    private readonly IDictionary<PivotCacheItem, PivotItem> cacheItemToItem = new Dictionary<PivotCacheItem, PivotItem>();
    private readonly Func<IDimension> nextDimensionFactory;

    public RowColumnDimension(PivotTableContext pivotTableContext, PivotField field, Func<IDimension> nextDimensionFactory)
    {
      this.pivotTableContext = pivotTableContext;
      this.field = field;
      this.nextDimensionFactory = nextDimensionFactory;
      NextDimensionTemplate = nextDimensionFactory.Invoke();
      // Keeps only the table filters that target this field; IsFilteredOut checks them all.
      pivotFilters = pivotTableContext.PivotTable.Filter.PivotFilters.Where(pivotFilter => pivotFilter.Field == this.field).ToList();
      foreach (PivotItem pivotItem in this.field.PivotItems)
      {
        cacheItemToItem[pivotItem.CacheItem] = pivotItem;
      }
    }

    public void Add(PivotCacheRecord record)
    {
      PivotCacheItem item = pivotTableContext.PivotCacheItemProvider.GetItem(record, field.CacheField);
      // Records whose value is missing, or whose cache item has no pivot item in this field, are
      // dropped at this level.
      if (item == null || !cacheItemToItem.ContainsKey(item))
      {
        return;
      }

      // Records of hidden items are never stored, so hidden items count in no total or value.
      if (cacheItemToItem[item].Hidden)
      {
        return;
      }

      if (!children.ContainsKey(item))
      {
        children[item] = nextDimensionFactory.Invoke();
      }

      children[item].Add(record);
    }

    public bool IsEmpty => children.Values.All(child => child.IsEmpty);

    public IAggregationFunction GetValue(Vector vector, Predicate<PivotCacheRecord> recordFilter = null)
    {
      // For a total at this level, every child not removed by a filter is aggregated with the rest
      // of the vector, and the results are merged into a fresh aggregation. With no children left,
      // the result is the empty aggregation from Create.
      if (vector.IsCurrentDimensionTotal)
      {
        List<IAggregationFunction> childValues =
          children
            .Where(entry => !IsFilteredOut(entry.Key))
            .Select(entry => entry.Value.GetValue(vector.WithoutFirstDimension(), recordFilter))
            .ToList();

        IAggregationFunction result = vector.Aggregation.Create();
        foreach (IAggregationFunction childValue in childValues)
        {
          result.Merge(childValue);
        }

        return result;
      }
      else
      {
        // An item with no records yields an empty aggregation instead of throwing.
        if (!children.ContainsKey(vector.Dimensions[0]))
        {
          return vector.Aggregation.Create();
        }

        return children[vector.Dimensions[0]].GetValue(vector.WithoutFirstDimension(), recordFilter);
      }
    }

    /// <summary>
    /// Orders items by an aggregated data-field value. Values are computed once in the constructor,
    /// so Compare does no recalculation.
    /// </summary>
    private class PivotItemCalculatedValueComparer : IComparer<PivotItem>
    {
      private readonly PivotTableSortOptions sortOptions;
      private readonly IDictionary<PivotItem, double> values = new Dictionary<PivotItem, double>();

      public PivotItemCalculatedValueComparer(IList<PivotItem> pivotItems, PivotTableSortOptions sortOptions, RowColumnDimension currentDimension)
      {
        this.sortOptions = sortOptions;
        // Builds a vector with no dimensions and the same flags as the one in IsFilteredOut, so
        // the value is the child's aggregate of the sort data field.
        Vector vector = new Vector(new List<PivotCacheItem>(), new List<VectorLabel>(), sortOptions.DataField, new AggregationFunctionFactory(sortOptions.DataField.Function), null, true, true, false);
        var filter = CreateFilter(currentDimension.pivotTableContext.PivotCacheItemProvider, sortOptions);
        foreach (PivotItem pivotItem in pivotItems)
        {
          object value = currentDimension.children.TryGetValue(pivotItem.CacheItem, out IDimension child) ? child.GetValue(vector, filter).Value : null;
          // Items without records, or with a null value, get double.MinValue. They sort first in
          // ascending order and last in descending order.
          values[pivotItem] = Convert.ToDouble(value ?? double.MinValue);
        }
      }

      private static Predicate<PivotCacheRecord> CreateFilter(IPivotCacheItemProvider pivotCacheItemProvider, PivotTableSortOptions sortOptions)
      {
        // A null predicate means no record restriction.
        if (sortOptions.PivotItems.Count == 0)
        {
          return null;
        }

        // A record passes only if, for every pivot item listed in the sort options, the record's
        // item in that item's field is that exact cache item.
        return pivotCacheRecord =>
        {
          foreach (PivotItem pivotItem in sortOptions.PivotItems)
          {
            PivotCacheItem itemFromRecord = pivotCacheItemProvider.GetItem(pivotCacheRecord, pivotItem.PivotField.CacheField);
            PivotCacheItem itemFromSortOptions = pivotItem.CacheItem;
            if (itemFromRecord != itemFromSortOptions)
            {
              return false;
            }
          }

          return true;
        };
      }

      public int Compare(PivotItem x, PivotItem y)
      {
        // Only items passed to the constructor can be compared. Any other item throws, including
        // items added to the list after construction.
        if (x == null || y == null || !values.ContainsKey(x) || !values.ContainsKey(y))
        {
          throw new InvalidOperationException("Cannot compare null or not existing items.");
        }

        return (sortOptions.Descending ? -1 : 1) * values[x].CompareTo(values[y]);
      }
    }

    public IEnumerable<VectorBuilder> IterateVectorBuilders()
    {
      var items = IterateItems().ToList();
      for (int i = 0; i < items.Count; i++)
      {
        PivotItem item = items[i];
        var vectorBuilders = IterateItemVectorBuilders(item).ToList();
        for (int j = 0; j < vectorBuilders.Count; j++)
        {
          // Page breaks go after the last builder of every item except the final one, and only for
          // row fields with InsertPageBreak. With three items, breaks follow items 1 and 2.
          if (i < items.Count - 1 && j == vectorBuilders.Count - 1 && field.InsertPageBreak && IsRowDimension())
          {
            yield return vectorBuilders[j].SetPageBreakAfter(true);
          }
          else
          {
            yield return vectorBuilders[j];
          }
        }
      }
    }

    private IEnumerable<VectorBuilder> IterateItemVectorBuilders(PivotItem item)
    {
      // Only reachable for items included through ShowAll. It yields a single label row for the
      // item with no data.
      if (!children.ContainsKey(item.CacheItem))
      {
        yield return new VectorBuilder().AddDimension(item.CacheItem)
                                        .SetShowData(false)
                                        .PrependLabel(new VectorLabelBuilder().FromItem(item).Build());
        yield break;
      }

      if (DisplayHeader(item))
      {
        bool isFirst = true;
        // Only the first header builder carries the item's own label. Later ones, such as extra
        // data-field rows of a collapsed item, get an empty label with the same separator.
        foreach (VectorBuilder header in CreateHeaderVectorBuilder(item.CacheItem))
        {
          VectorLabelBuilder vectorLabelBuilder = new VectorLabelBuilder();
          if (isFirst)
          {
            vectorLabelBuilder.FromItem(item);
          }

          vectorLabelBuilder.SetSeparatorType(LayoutForm == PivotFieldLayoutForm.Tabular ? VectorLabelSeparatorType.NextCell : VectorLabelSeparatorType.NextRow);

          yield return header.PrependLabel(vectorLabelBuilder.Build());
          isFirst = false;
        }
      }

      if (!IsCollapsed(item))
      {
        bool isFirst = true;
        foreach (var vectorBuilder in children[item.CacheItem].IterateVectorBuilders())
        {
          // Each child builder gets this item's cache item in front of its path, so the finished
          // vector lists dimensions from the outermost field inward.
          yield return vectorBuilder
                       .PrependDimension(item.CacheItem)
                       .PrependLabel(GetLabelForChild(item, isFirst));
          isFirst = false;
        }
      }

      foreach (VectorBuilder subtotalVector in IterateSubtotals(item))
      {
        yield return subtotalVector;
      }

      if (field.InsertBlankRow && IsRowDimension())
      {
        yield return new VectorBuilder().SetShowData(false).SetShowLabel(false);
      }
    }

    private IEnumerable<PivotItem> IterateItems()
    {
      // Items keep the field's PivotItems order unless sort options exist. ShowAll keeps items
      // without records, and filtered items are always removed.
      List<PivotItem> items = field.PivotItems
                                   .Where(item => field.ShowAll || children.ContainsKey(item.CacheItem))
                                   .Where(item => !IsFilteredOut(item))
                                   .ToList();
      if (field.SortOptions == null)
      {
        return items;
      }

      if (field.SortOptions.DataField == null)
      {
        // Sorting by item uses the cache item comparer, with the sign flipped for descending
        // order.
        items.Sort((x, y) => (field.SortOptions.Descending ? -1 : 1) * PivotCacheItemComparer.Instance.Compare(x.CacheItem, y.CacheItem));
      }
      else
      {
        items.Sort(new PivotItemCalculatedValueComparer(items, field.SortOptions, this));
      }
     
      return items;
    }

    private VectorLabel GetLabelForChild(PivotItem item, bool isFirst)
    {
      VectorLabelBuilder vectorLabelBuilder = new VectorLabelBuilder();
      switch (LayoutForm)
      {
        case PivotFieldLayoutForm.Compact:
          // In Compact and Outline forms, a child row names the item only at the last level.
          // Deeper levels show the item on their header row instead.
          if (NextDimensionTemplate is LeafDimension)
          {
            vectorLabelBuilder.FromItem(item);
          }
          vectorLabelBuilder.SetSeparatorType(VectorLabelSeparatorType.Tab);
          break;
        case PivotFieldLayoutForm.Outline:
          if (NextDimensionTemplate is LeafDimension)
          {
            vectorLabelBuilder.FromItem(item);
          }
          vectorLabelBuilder.SetSeparatorType(VectorLabelSeparatorType.NextCell);
          break;
        case PivotFieldLayoutForm.Tabular:
          // In Tabular form, only the first child row shows the item label. Later child rows leave
          // that cell empty but still move to the next cell.
          if (isFirst)
          {
            vectorLabelBuilder.FromItem(item);
          }
          vectorLabelBuilder.SetSeparatorType(VectorLabelSeparatorType.NextCell);
          break;
        default:
          throw new ArgumentOutOfRangeException("Unsupported layout form: " + LayoutForm);
      }

      return vectorLabelBuilder.Build();
    }

    private bool IsFilteredOut(PivotItem item)
    {
      foreach (PivotFilter pivotFilter in pivotFilters)
      {
        // A filter without a measure field tests the item itself, and any failing filter excludes
        // the item.
        if (pivotFilter.MeasureField == null)
        {
          if (!pivotFilter.Filter.IsMatch(new FilterablePivotItem(item, pivotTableContext)))
          {
            return true;
          }

          continue;
        }

        // A value filter cannot match an item that has no records, so such items are excluded.
        if (!children.ContainsKey(item.CacheItem))
        {
          return true;
        }

        // Evaluates the item's total for the filter's measure field and tests that value,
        // formatted with this field's number format and the 1904 date setting.
        Vector vector = new Vector(new List<PivotCacheItem>(), new List<VectorLabel>(), pivotFilter.MeasureField, new AggregationFunctionFactory(pivotFilter.MeasureField.Function), null, true, true, false);
        object value = children[item.CacheItem].GetValue(vector).Value;
        if (!pivotFilter.Filter.IsMatch(new FilterableValue(value, this.field.NumberFormat, pivotTableContext.Use1904DateTime)))
        {
          return true;
        }
      }

      return false;
    }

    private bool IsFilteredOut(PivotCacheItem cacheItem)
    {
      // Cache items with no pivot item in this field are never treated as filtered out.
      return cacheItemToItem.TryGetValue(cacheItem, out PivotItem pivotItem) && IsFilteredOut(pivotItem);
    }

    private bool IsCollapsed(PivotItem item)
    {
      // Collapsing has an effect only when deeper row or column levels exist. At the last level,
      // the Collapsed flag is ignored.
      return item.Collapsed && !(NextDimensionTemplate is LeafDimension);
    }

    private bool DisplayHeader(PivotItem pivotItem)
    {
      // Tabular form shows a header only for collapsed items. There are no headers at the last
      // level, and none when the child level has nothing visible.
      if (LayoutForm == PivotFieldLayoutForm.Tabular && !IsCollapsed(pivotItem))
      {
        return false;
      }

      if (NextDimensionTemplate is LeafDimension)
      {
        return false;
      }

      // The indexer requires the item to have a child. The only caller checks this before calling.
      if (children[pivotItem.CacheItem] is RowColumnDimension child && !child.HasVisibleChildren())
      {
        return false;
      }

      return true;
    }

    private IEnumerable<VectorBuilder> CreateHeaderVectorBuilder(PivotCacheItem item)
    {
      // When subtotals get their own rows, or there are none, the header is a label row carrying
      // no data.
      if (ShouldIterateSubtotalsAsSeparateRowColumn(cacheItemToItem[item]) || field.Subtotals == PivotFieldSubtotalTypes.None)
      {
        yield return new VectorBuilder().AddDimension(item).SetShowData(false);

        yield break;
      }

      // A collapsed item shows its values on the header itself. If a data dimension lies deeper,
      // there is one row per data field, preceded by an empty-data row outside Tabular form.
      if (IsCollapsed(cacheItemToItem[item]))
      {
        if (this.GetInnerDimension(dimension => dimension is DataDimension) is DataDimension innerDataDimension)
        {
          if (LayoutForm != PivotFieldLayoutForm.Tabular)
          {
            yield return new VectorBuilder().AddDimension(item).SetShowData(false);
          }

          foreach (var dataField in innerDataDimension.DataFields)
          {
            yield return new VectorBuilder().AddDimension(item)
                                            .SetDataField(dataField)
                                            .SetSubtotalsAggregation(new AggregationFunctionFactory(dataField.Function))
                                            .PrependLabel(new VectorLabelBuilder().SetLabel(dataField.Name).Build());
          }
        }
        else
        {
          yield return new VectorBuilder().AddDimension(item);
        }
      }
      else if (field.Subtotals == PivotFieldSubtotalTypes.Automatic)
      {
        // Automatic subtotals leave the header on the builder's default aggregation. Otherwise it
        // uses the first calculation type of the field's subtotal setting.
        yield return new VectorBuilder().AddDimension(item);
      }
      else
      {
        yield return new VectorBuilder().AddDimension(item)
                                        .SetSubtotalsAggregation(new AggregationFunctionFactory(PivotTableEvaluationHelper.GetCalculationTypes(field.Subtotals).First()));
      }
    }

    private IEnumerable<VectorBuilder> IterateSubtotals(PivotItem pivotItem)
    {
      // The last row or column level never gets subtotal rows, because its items already are the
      // finest rows.
      if (this.IsLastRowColumnDimension() || !ShouldIterateSubtotalsAsSeparateRowColumn(pivotItem))
      {
        yield break;
      }

      if (this.ChildrenContainDataDimension())
      {
        // Automatic subtotals add one row per data field using that field's own function.
        if (field.Subtotals == PivotFieldSubtotalTypes.Automatic)
        {
          foreach (var dataField in field.PivotTable.DataFields)
          {
            yield return new VectorBuilder().AddDimension(pivotItem.CacheItem)
                                            .SetDataField(dataField)
                                            .SetDataAggregation(new AggregationFunctionFactory(dataField.Function))
                                            .PrependLabel(CreateSubtotalsLabel(pivotItem, dataField.Function, dataField));
          }
        }

        // Then one row for every pair of subtotal calculation type and data field. Two types and
        // three data fields give six rows, in type-major order.
        foreach (PivotFieldCalculationType calculationType in PivotTableEvaluationHelper.GetCalculationTypes(field.Subtotals))
        {
          foreach (PivotField dataField in field.PivotTable.DataFields)
          {
            yield return new VectorBuilder().AddDimension(pivotItem.CacheItem)
                                            .SetDataField(dataField)
                                            .SetSubtotalsAggregation(new AggregationFunctionFactory(calculationType))
                                            .PrependLabel(CreateSubtotalsLabel(pivotItem, calculationType, dataField));
          }
        }
      }
      else
      {
        if (field.Subtotals == PivotFieldSubtotalTypes.Automatic)
        {
          yield return new VectorBuilder().AddDimension(pivotItem.CacheItem)
                                          .PrependLabel(CreateSubtotalsLabel(pivotItem, null, null));
        }
        else
        {
          foreach (PivotFieldCalculationType calculationType in PivotTableEvaluationHelper.GetCalculationTypes(field.Subtotals))
          {
            yield return new VectorBuilder().AddDimension(pivotItem.CacheItem)
                                            .SetSubtotalsAggregation(new AggregationFunctionFactory(calculationType))
                                            .PrependLabel(CreateSubtotalsLabel(pivotItem, calculationType, null));
          }
        }
      }
    }

    private VectorLabel CreateSubtotalsLabel(PivotItem item, PivotFieldCalculationType? calculationType, PivotField dataField)
    {
      int dataFieldCount;
      var dataDimension = this.GetInnerDimension(dimension => dimension is DataDimension) as DataDimension;
      dataFieldCount = dataDimension?.DataFields.Count ?? 0;

      // For an item formatted as "East" with Automatic subtotals and fewer than two data fields,
      // the label is "East Total". With one explicit calculation type and one data field, the
      // label is "East" followed by that type's name.
      object formatted = pivotTableContext.Format(item);
      if (field.Subtotals == PivotFieldSubtotalTypes.Automatic && dataFieldCount < 2)
      {
        return new VectorLabelBuilder().SetLabel(formatted + " Total").Build();
      }
      else if (dataFieldCount < 2 && PivotTableEvaluationHelper.GetCalculationTypes(field.Subtotals).Count() < 2 && calculationType != null)
      {
        return new VectorLabelBuilder().SetLabel(formatted + " " + PivotTableEvaluationHelper.CalculationTypeToString(calculationType.Value)).Build();
      }
      // Without a data field, such as for subtotals with no data dimension, the label uses the
      // table's first data field.
      if (dataField == null)
      {
        dataField = field.PivotTable.DataFields.FirstOrDefault();
      }
      string dataFieldName;
      if (field.Subtotals != PivotFieldSubtotalTypes.Automatic || string.IsNullOrEmpty(dataField.name))
      {
        // The name combines the calculation type (or the data field's function) with " of " and
        // the source name, and the " of" part is added only when a data dimension exists.
        dataFieldName = PivotTableEvaluationHelper.CalculationTypeToString(calculationType ?? dataField.Function) + (dataFieldCount > 0 ? " of " + dataField.SourceName : "");
      }
      else
      {
        dataFieldName = dataField.name;
      }

      return new VectorLabelBuilder().SetLabel($"{formatted} {dataFieldName}").Build();
    }

    /// <summary>
    /// The checks run in order: no subtotals or a collapsed item means no separate rows; more than
    /// one subtotal type or Tabular form means separate rows; otherwise separate rows appear only
    /// when a data dimension lies deeper.
    /// </summary>
    private bool ShouldIterateSubtotalsAsSeparateRowColumn(PivotItem pivotItem)
    {
      if (field.Subtotals == PivotFieldSubtotalTypes.None)
      {
        return false;
      }

      if (IsCollapsed(pivotItem))
      {
        return false;
      }

      if (IsMoreThanOneSubtotal())
      {
        return true;
      }

      if (LayoutForm == PivotFieldLayoutForm.Tabular)
      {
        return true;
      }

      return this.ChildrenContainDataDimension();
    }

    private bool IsMoreThanOneSubtotal()
    {
      // Clearing the lowest set bit leaves something only if two or more bits are set. For
      // example, 0b0110 & 0b0101 = 0b0100 is non-zero, while 0b0100 & 0b0011 = 0.
      return (field.Subtotals & (field.Subtotals - 1)) != 0;
    }

    /// <summary>
    /// Any field not in RowFields is treated as a column field.
    /// </summary>
    public bool IsRowDimension() => field.PivotTable.RowFields.Contains(field);

    public IDimension NextDimensionTemplate { get; }
    public IDimension FindDimensionMatchingField(PivotField pivotField, Vector vector)
    {
      if (field == pivotField)
      {
        return this;
      }

      // Descends along the vector's dimensions. It returns null when the path runs out or reaches
      // an item without records before finding the field.
      PivotCacheItem pivotCacheItem = vector.Dimensions.FirstOrDefault();
      if (pivotCacheItem == null || !children.ContainsKey(pivotCacheItem))
      {
        return null;
      }

      return children[pivotCacheItem].FindDimensionMatchingField(pivotField, vector.WithoutFirstDimension());
    }

    /// <summary>
    /// Items with records, in the field's item order, with no hidden-item or filter check.
    /// </summary>
    public IList<PivotItem> ChildrenItems => field.PivotItems.Where(item => children.ContainsKey(item.CacheItem)).ToList();

    public bool HasVisibleChildren()
    {
      foreach (PivotItem item in field.PivotItems.Where(item => children.ContainsKey(item.CacheItem)))
      {
        // True as soon as one item with records is neither hidden nor filtered out.
        if (!(item.Hidden || IsFilteredOut(item)))
        {
          return true;
        }
      }

      return false;
    }
  }
}
