/*
 * Orders sortable items in ascending order of their sort keys.
 */
using System.Collections.Generic;

internal sealed class SortKeyComparer : IComparer<SortableItem>
{
	public int Compare(SortableItem x, SortableItem y)
	{
		return x.GetSortKey().CompareTo(y.GetSortKey());
	}
}
