/*
 * Ordered list of archive entries. AddUnique ignores null and any item whose GetKey equals, by ==,
 * the key of an entry already added, found by linear search.
 */
using System.Collections.Generic;

internal abstract class UniqueItemSet
{
	private readonly List<ArchiveEntry> items = new List<ArchiveEntry>();

	protected UniqueItemSet()
	{
	}

	public IEnumerable<ArchiveEntry> GetItems()
	{
		return items;
	}

	public bool HasItems()
	{
		return items.Count > 0;
	}

	public void AddUnique(ArchiveEntry item)
	{
		if (item == null)
			return;

		if (items.Find(existing => existing.GetKey() == item.GetKey()) == null)
			items.Add(item);
	}
}
