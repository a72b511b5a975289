/*
 * List of pivot cache fields whose GetCount returns the list's Count.
 */
using System.Collections.Generic;

internal sealed class RecordList2 : List<PivotCacheField>
{
	public RecordList2()
	{
	}

	public int GetCount()
	{
		return base.Count;
	}
}
