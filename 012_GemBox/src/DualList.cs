/*
 * Keeps its own list of TItem entries and mirrors each change into a shared TBase list, which may
 * also hold entries outside this view. Add, Insert, Remove, RemoveAt, Clear and the indexer setter
 * update both lists, while reads use only the view's own list. The Move methods reposition an
 * entry in the base list first and then reorder the view to match. The view moves only past
 * entries of its own, so base-only entries do not shift it. Base positions are found with IndexOf
 * and Remove, which act on the first match.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class DualList<TItem, TBase> : IList<TItem> where TItem : TBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly IList<TItem> items;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly IList<TBase> baseList;

	public DualList(IList<TBase> listBase)
	{
		this.items = new List<TItem>();
		this.baseList = listBase;
	}

	public TItem this[int index]
	{
		get
		{
			return this.items[index];
		}
		set
		{
			// The base index is looked up before items[index] is overwritten, because afterwards
			// the old entry can no longer be found.
			var baseIndex = this.baseList.IndexOf(this.items[index]);
			this.items[index] = value;
			this.baseList[baseIndex] = value;
		}
	}

	public int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return this.items.IsReadOnly;
		}
	}

	public void Add(TItem item)
	{
		this.items.Add(item);
		this.baseList.Add(item);
	}

	public void Clear()
	{
		foreach (var item in this.items)
		{
			// Removes only this view's entries from the base list, so any other base entries stay.
			this.baseList.Remove(item);
		}
		this.items.Clear();
	}

	public bool Contains(TItem item)
	{
		return this.items.Contains(item);
	}

	public void CopyTo(TItem[] array, int arrayIndex)
	{
		this.items.CopyTo(array, arrayIndex);
	}

	public IEnumerator<TItem> GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	public int IndexOf(TItem item)
	{
		return this.items.IndexOf(item);
	}

	public void Insert(int index, TItem item)
	{
		var insertToEnd = index == this.items.Count;
		this.items.Insert(index, item);
		// A new entry goes into the base list just before the view entry that now follows it. For
		// example, with base [A, x, B] and view [A, B], Insert(1, C) gives view [A, C, B]. The
		// next entry is B at base index 2, so the base list becomes [A, x, C, B].
		if (this.items.Count == 1)
			this.baseList.Add(item);
		else if (insertToEnd)
			this.baseList.Insert(this.baseList.Count, item);
		else if (index == 0)
			this.baseList.Insert(0, item);
		else
		{
			var oldItem = this.items[index + 1];
			var nextIndex = this.baseList.IndexOf(oldItem);
			this.baseList.Insert(nextIndex, item);
		}
	}

	public bool Remove(TItem item)
	{
		var wasRemoved = this.items.Remove(item);
		if (wasRemoved)
			this.baseList.Remove(item);
		return wasRemoved;
	}

	public void RemoveAt(int index)
	{
		var item = this.items[index];
		this.items.RemoveAt(index);
		this.baseList.Remove(item);
	}

	public void MoveToEnd(TItem layer)
	{
		var index0 = this.baseList.IndexOf(layer);
		if (index0 == -1 || index0 == this.baseList.Count - 1)
			return;

		this.baseList.RemoveAt(index0);
		this.baseList.Add(layer);

		var index1 = this.items.IndexOf(layer);
		if (index1 == -1 || index1 == this.items.Count - 1)
			return;

		this.items.RemoveAt(index1);
		this.items.Add(layer);
	}

	public void MoveDown(TItem layer)
	{
		var baseIndex0 = this.baseList.IndexOf(layer);
		if (baseIndex0 == -1 || baseIndex0 == this.baseList.Count - 1)
			return;

		var item = this.baseList[baseIndex0 + 1];
		this.baseList.RemoveAt(baseIndex0);
		this.baseList.Insert(baseIndex0 + 1, layer);

		// The view is reordered only if the base neighbour that was passed belongs to this view;
		// otherwise the order among view entries has not changed.
		if (!(item is TItem item2) || this.items.IndexOf(item2) == -1)
			return;

		var index = this.items.IndexOf(layer);
		if (index == -1 || index == this.items.Count - 1)
			return;

		this.items.RemoveAt(index);
		this.items.Insert(index + 1, layer);
	}

	public void MoveToStart(TItem layer)
	{
		var baseIndex0 = this.baseList.IndexOf(layer);
		if (baseIndex0 <= 0)
			return;

		this.baseList.RemoveAt(baseIndex0);
		this.baseList.Insert(0, layer);

		var index = this.items.IndexOf(layer);
		if (index <= 0)
			return;

		this.items.RemoveAt(index);
		this.items.Insert(0, layer);
	}

	public void MoveUp(TItem layer)
	{
		var baseIndex0 = this.baseList.IndexOf(layer);
		if (baseIndex0 <= 0)
			return;

		var item = this.baseList[baseIndex0 - 1];
		this.baseList.RemoveAt(baseIndex0);
		this.baseList.Insert(baseIndex0 - 1, layer);

		if (!(item is TItem item2) || this.items.IndexOf(item2) == -1)
			return;

		var index = this.items.IndexOf(layer);
		if (index <= 0)
			return;

		this.items.RemoveAt(index);
		this.items.Insert(index - 1, layer);
	}

	public void MoveBy(TItem layer, int offset)
	{
		if (offset == 0)
			return;

		var baseIndex0 = this.baseList.IndexOf(layer);
		if (baseIndex0 == -1 ||
			(baseIndex0 == 0 && offset < 0) ||
			(baseIndex0 == this.baseList.Count - 1 && offset > 0))
			return;

		// Targets at or beyond either end are handled by MoveToStart or MoveToEnd.
		if ((baseIndex0 + offset) <= 0)
			this.MoveToStart(layer);
		else if ((baseIndex0 + offset) >= (this.baseList.Count - 1))
			this.MoveToEnd(layer);
		else
		{
			this.baseList.RemoveAt(baseIndex0);
			this.baseList.Insert(baseIndex0 + offset, layer);

			var index = this.items.IndexOf(layer);
			if (index == -1)
				return;

			// Counts the view entries the layer passed in the base list. For example, with base
			// [L, x, A, B] and view [L, A, B], MoveBy(L, 2) gives base [x, A, L, B]. Of the passed
			// entries, only A is in the view, so the view becomes [A, L, B].
			var appliedOffset = 0;
			if (offset > 0)
			{
				for (var i = baseIndex0; i < (baseIndex0 + offset); i++)
				{
					var item = this.baseList[i];
					if (!(item is TItem item2) || this.items.IndexOf(item2) == -1)
						continue;

					appliedOffset++;
				}
			}
			else
			{
				for (var i = baseIndex0; i > (baseIndex0 + offset); i--)
				{
					var item = this.baseList[i];
					if (!(item is TItem item2) || this.items.IndexOf(item2) == -1)
						continue;

					appliedOffset--;
				}
			}

			this.items.RemoveAt(index);
			this.items.Insert(index + appliedOffset, layer);
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable)this.items).GetEnumerator();
	}
}
