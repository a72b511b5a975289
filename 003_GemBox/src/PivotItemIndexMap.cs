/*
 * PivotItemIndexMap records the position of each pivot cache record at construction. Create then
 * returns the item at that same position in a pivot area's scope.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet.PivotTables;

internal sealed class PivotItemIndexMap : IFactory2
{
	private readonly IDictionary<Book, int> indices = new Dictionary<Book, int>();

	public PivotItemIndexMap(PivotTable pivotTable)
	{
		// If two records are equal as dictionary keys, the later position overwrites the earlier
		// one.
		for (int i = 0; i < pivotTable.PivotCache.GetRecords().GetCount(); i++)
		{
			indices[pivotTable.PivotCache.GetRecords()[i]] = i;
		}
	}

	public WorksheetItem Create(ChartContext pivotArea, Book itemCacheRecord)
	{
		// A record that was not in the cache when the map was built makes the dictionary indexer
		// throw KeyNotFoundException.
		int index = indices[itemCacheRecord];
		// If the scope is shorter than the record's position, the result is null instead of an
		// out-of-range access.
		if (index >= pivotArea.GetScope().GetCount())
		{
			return null;
		}
		return pivotArea.GetScope()[index];
	}
}
