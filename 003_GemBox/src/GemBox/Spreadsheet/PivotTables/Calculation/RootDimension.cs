/*
 * Forms the top of a pivot table's dimension tree. Records, value lookups and field searches are
 * passed unchanged to the single next dimension, which the constructor builds from the factory.
 * Iterating vector builders first yields everything below, then appends grand-total builders.
 * Which grand totals appear depends on the row and column fields found in the hierarchy, the
 * table's grand-total switches and whether a data dimension sits among the children.
 */
using System;
using System.Collections.Generic;
using GemBox.Spreadsheet.PivotTables.Calculation.Aggregators;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
  internal class RootDimension : IDimension
  {
    private readonly PivotTableContext pivotTableContext;
    private readonly PivotTable pivotTable;
    private readonly IDimension nextDimension;

    public RootDimension(PivotTableContext pivotTableContext, Func<IDimension> nextDimensionFactory)
    {
      this.pivotTableContext = pivotTableContext;
      pivotTable = pivotTableContext.PivotTable;
      // The factory is invoked twice, so the template is a separate instance from nextDimension;
      // records are only ever added to nextDimension.
      nextDimension = nextDimensionFactory.Invoke();
      NextDimensionTemplate = nextDimensionFactory.Invoke();
    }

    public void Add(PivotCacheRecord record)
    {
      nextDimension.Add(record);
    }

    public bool IsEmpty => nextDimension.IsEmpty;

    public IAggregationFunction GetValue(Vector vector, Predicate<PivotCacheRecord> recordFilter = null)
    {
      return nextDimension.GetValue(vector, recordFilter);
    }

    public IEnumerable<VectorBuilder> IterateVectorBuilders()
    {
      foreach (VectorBuilder vectorBuilder in nextDimension.IterateVectorBuilders())
      {
        yield return vectorBuilder;
      }

      // Grand totals are skipped in three cases: no row or column field exists, the hierarchy
      // holds a row field while ColumnGrandTotals is off, or it holds a column field while
      // RowGrandTotals is off.
      if (!ContainsRowColumnInHierarchy() || (ContainsRowInHierarchy() && !pivotTable.ColumnGrandTotals) || (ContainsColumnInHierarchy() && !pivotTable.RowGrandTotals))
      {
        yield break;
      }

      // With data fields in the hierarchy, there is one total per data field. Three data fields
      // give "Total A", "Total B" and "Total C", while a single data field gives "Grand Total".
      if (this.ChildrenContainDataDimension())
      {
        foreach (PivotField dataField in pivotTable.DataFields)
        {
          yield return new VectorBuilder().SetDataField(dataField)
                                          .SetDataAggregation(new AggregationFunctionFactory(dataField.Function))
                                          .PrependLabel(new VectorLabelBuilder().SetLabel(pivotTable.DataFields.Count > 1 ? "Total " + dataField.Name : "Grand Total").Build());
        }
      }
      else
      {
        // This builder has no dimension or aggregation set, so it leaves everything to the
        // builder's defaults.
        yield return new VectorBuilder().PrependLabel(new VectorLabelBuilder().SetLabel("Grand Total").Build());
      }
    }

    private bool ContainsColumnInHierarchy()
    {
      return this.ContainsInHierarchy(dimension => dimension is RowColumnDimension rowColumnDimension && !rowColumnDimension.IsRowDimension());
    }

    private bool ContainsRowInHierarchy()
    {
      return this.ContainsInHierarchy(dimension => dimension is RowColumnDimension rowColumnDimension && rowColumnDimension.IsRowDimension());
    }

    private bool ContainsRowColumnInHierarchy()
    {
      return this.ContainsInHierarchy(dimension => dimension is RowColumnDimension);
    }

    public IDimension NextDimensionTemplate { get; }
    public IDimension FindDimensionMatchingField(PivotField pivotField, Vector vector)
    {
      return nextDimension.FindDimensionMatchingField(pivotField, vector);
    }
  }
}
