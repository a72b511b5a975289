/*
 * A collection of ContentItem that rejects nulls. SetItem and InsertItem guard index assignment,
 * Add and Insert, and the copying constructor sends each item through Add, so the initial items
 * are checked too.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class NonNullItemCollection : Collection<ContentItem>
{
	public NonNullItemCollection()
	{
	}

	public NonNullItemCollection(IEnumerable<ContentItem> items)
	{
		ArgumentGuard.ThrowIfNull(items, StringTable.GetLabel(-535376824));
		foreach(ContentItem item in items)
		{
			Add(item);
		}
	}

	protected override void SetItem(int index, ContentItem item)
	{
		ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535376828));
		base.SetItem(index, item);
	}

	protected override void InsertItem(int index, ContentItem item)
	{
		ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535376828));
		base.InsertItem(index, item);
	}
}
