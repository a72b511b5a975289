/*
 * Keeps worksheet items both in an ordered list, for index access and enumeration, and in a
 * dictionary keyed by each item's context, for lookup. Add and RemoveAt update both stores
 * together and, when a host notifier was supplied, raise an Add or Remove change event for the
 * item. Remove and Clear go through RemoveAt, so they also notify once per item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

internal sealed class KeyedItemCollection
	: IEnumerable<WorksheetItem>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ICollectionChangeNotifier host;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<WorksheetItem> list = new List<WorksheetItem>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<CalcValue, WorksheetItem> dictionary = new Dictionary<CalcValue, WorksheetItem>();

	internal KeyedItemCollection(ICollectionChangeNotifier host)
	{
		this.host = host;
	}

	#region Collection members

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public WorksheetItem this[int index] { get { return list[index]; } }

	public int GetCount() { return list.Count; }

	internal void Add(WorksheetItem item)
	{
		list.Add(item);
		// The indexer overwrites on a repeated key, so a second item with the same context
		// replaces the first in lookups while both stay in the list.
		this.dictionary[item.GetContext()] = item;

		var host = this.host;

		if (host != null)
			host.RaiseChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
	}

	internal bool Remove(WorksheetItem item)
	{
		var index = IndexOf(item);
		if (index >= 0)
		{
			RemoveAt(index);
			this.dictionary.Remove(item.GetContext());
			return true;
		}

		return false;
	}

	internal void RemoveAt(int index)
	{
		var cell = this[index];
		this.list.RemoveAt(index);
		this.dictionary.Remove(cell.GetContext());

		var host = this.host;

		if (host != null)
			host.RaiseChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, cell));
	}

	internal void Clear()
	{
		// Removing from the last index down keeps the remaining indices valid and raises one
		// Remove event per item.
		for (var i = GetCount() - 1; i >= 0; i--)
			RemoveAt(i);

		this.dictionary.Clear();
	}

	internal bool TryGetByKey(CalcValue key, out WorksheetItem item)
	{
		// On a missing key this returns false with item left at its default value.
		if (this.dictionary.TryGetValue(key, out item))
			return true;

		return false;
	}

	public bool Contains(WorksheetItem item)
	{
		return list.Contains(item);
	}

	public int IndexOf(WorksheetItem item)
	{
		return this.list.IndexOf(item);
	}

	#endregion

	#region Extra methods

	public int FindIndex(Predicate<WorksheetItem> match)
	{
		return list.FindIndex(match);
	}

	#endregion

	#region IEnumerable<WorksheetItem> Members

	public IEnumerator<WorksheetItem> GetEnumerator()
	{
		return list.GetEnumerator();
	}

	#endregion

	#region IEnumerable Members

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	#endregion
}
