/*
 * Looks up a record's cache item for a given cache field by the field's position in the pivot
 * cache, with positions indexed once in the constructor.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
  internal class SimplePivotCacheItemProvider : IPivotCacheItemProvider
  {
    private readonly IDictionary<PivotCacheField, int> cacheFieldIndexes = new Dictionary<PivotCacheField, int>();

    public SimplePivotCacheItemProvider(PivotTable pivotTable)
    {
      for (int i = 0; i < pivotTable.PivotCache.CacheFields.Count; i++)
      {
        cacheFieldIndexes[pivotTable.PivotCache.CacheFields[i]] = i;
      }
    }

    public PivotCacheItem GetItem(PivotCacheRecord pivotCacheRecord, PivotCacheField pivotCacheField)
    {
      // A cache field not belonging to this pivot cache throws KeyNotFoundException from the
      // dictionary indexer.
      int index = cacheFieldIndexes[pivotCacheField];
      // Records with fewer items than the field's position return null, which callers treat as a
      // missing value.
      if (index >= pivotCacheRecord.Items.Count)
      {
        return null;
      }

      return pivotCacheRecord.Items[index];
    }
  }
}
