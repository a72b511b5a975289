/*
 * Converts the calculated vectors of one pivot area, rows or columns, into row/column items
 * holding item indexes and an item type. The constructor indexes each cache item by its position
 * in its field's PivotItems. Calculate then maps every vector independently, walking the area's
 * fields in order and consuming the vector's dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet.PivotTables.Calculation.Aggregators;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
  internal class RowColumnItemsCalculator
  {
    private readonly PivotTable pivotTable;
    private readonly PivotAreaFieldCollection fields;
    private readonly IDictionary<PivotCacheItem, int> pivotCacheItemIndices = new Dictionary<PivotCacheItem, int>();

    public RowColumnItemsCalculator(PivotTable pivotTable, PivotAreaFieldCollection fields)
    {
      this.pivotTable = pivotTable;
      this.fields = fields;

      // Indexes restart at zero for every field, so each index is a position within its own
      // field's item list.
      foreach (PivotField field in this.fields)
      {
        int index = 0;
        foreach (PivotItem pivotItem in field.PivotItems)
        {
          pivotCacheItemIndices[pivotItem.CacheItem] = index++;
        }
      }
    }

    public IList<RowColumnItem> Calculate(IList<Vector> vectors)
    {
      return vectors.Select(VectorToItem).ToList();
    }

    private RowColumnItem VectorToItem(Vector vector)
    {
      RowColumnItem result = new RowColumnItem();

      int index = 0;
      foreach (PivotField field in fields)
      {
        // The data pivot field has no vector dimension; it contributes the data field's position
        // in DataFields and does not advance index.
        if (field == pivotTable.DataPivotField)
        {
          if (vector.DataField != null)
          {
            int dataFieldIndex = pivotTable.DataFields.IndexOf(vector.DataField);
            result.DataFieldIndex = dataFieldIndex;
            result.ItemIndexes.Add(dataFieldIndex);
          }
        }
        else
        {
          // Null dimensions add no index, so total rows have fewer indexes than fields. For fields
          // [Region, Data, Product] with dimensions [East, null] and the second data field, the
          // indexes become [position of East, 1].
          if (vector.Dimensions[index] != null)
          {
            int itemIndex;
            // A cache item with no recorded position falls back to index 0.
            itemIndex = pivotCacheItemIndices.TryGetValue(vector.Dimensions[index], out int c) ? c : 0;
            result.ItemIndexes.Add(itemIndex);
          }

          index++;
        }
      }

      // Only builders given a subtotal aggregation carry a factory here; its calculation type sets
      // the item type.
      if (vector.SubtotalsAggregation is AggregationFunctionFactory factory)
      {
        result.Type = Convert(factory.CalculationType);
      }

      // A vector with no indexes and no type is either a blank separator row, when it shows
      // neither data nor label, or a grand total with index 0.
      if (result.ItemIndexes.Count == 0)
      {
        if (result.Type == null)
        {
          if (!vector.ShowData && !vector.ShowLabel)
          {
            result.Type = PivotItemType.Blank;
          }
          else
          {
            result.ItemIndexes.Add(0);
            result.Type = PivotItemType.Grand;
          }
        }
      }

      return result;
    }

    private static PivotItemType Convert(PivotFieldCalculationType type)
    {
      switch (type)
      {
        case PivotFieldCalculationType.Sum:
          return PivotItemType.Sum;
        case PivotFieldCalculationType.Count:
          return PivotItemType.Count;
        case PivotFieldCalculationType.Average:
          return PivotItemType.Average;
        case PivotFieldCalculationType.Max:
          return PivotItemType.Max;
        case PivotFieldCalculationType.Min:
          return PivotItemType.Min;
        case PivotFieldCalculationType.Product:
          return PivotItemType.Product;
        case PivotFieldCalculationType.CountNums:
          return PivotItemType.CountA;
        case PivotFieldCalculationType.StdDev:
          return PivotItemType.StdDev;
        case PivotFieldCalculationType.StdDevp:
          return PivotItemType.StdDevP;
        case PivotFieldCalculationType.Var:
          return PivotItemType.Var;
        case PivotFieldCalculationType.Varp:
          return PivotItemType.VarP;
        default:
          throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }
  }
}
