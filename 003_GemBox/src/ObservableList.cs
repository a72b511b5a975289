/*
 * Keeps a list that rejects null items and items already present under its comparer, and raises a
 * change event after each mutation. Handlers are attached and detached with compare-and-swap loops
 * on the shared delegate field. The indexer setter, Insert, Add, RemoveAt, a successful Remove,
 * Clear and SetItems all end in OnChanged. Lookups are linear scans with the comparer, so the
 * comparer's equality decides what counts as a duplicate.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;

#region Disable warnings

#pragma warning disable 1591 // Comment for missing XML comment.
#pragma warning disable 8618 // Comment for uninitialized property
#pragma warning disable 8632 // Comment for possible extra annotation

#endregion


internal sealed class ObservableList<T> : IList<T>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<T> list = new List<T>();
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IEqualityComparer<T> comparer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private EventHandler changed;
	

	internal ObservableList(IEqualityComparer<T> comparer)
	{
		if (comparer == null)
		{
			this.comparer = EqualityComparer<T>.Default;
		}
		else
		{
			this.comparer = comparer;
		}
	}

	internal void AddChangedHandler(EventHandler handler)
	{
		// The loop retries if another thread replaced changed between the read and the exchange,
		// so no concurrent add or remove is lost.
		while (true)
		{
			var currentHandler = changed;
			var newHandler = (EventHandler) Delegate.Combine(currentHandler, handler);
			var interlockedExchangeHandler =
				System.Threading.Interlocked.CompareExchange(ref changed, newHandler, currentHandler);
			if (interlockedExchangeHandler == currentHandler) break;
		}
	}

	internal void RemoveChangedHandler(EventHandler handler)
	{
		while (true)
		{
			var currentHandler = changed;
			var newHandler = (EventHandler) Delegate.Remove(currentHandler, handler);
			var interlockedExchangeHandler =
				System.Threading.Interlocked.CompareExchange(ref changed, newHandler, currentHandler);
			if (interlockedExchangeHandler == currentHandler) break;
		}
	}

	bool ICollection<T>.IsReadOnly => false;

	public int Count => list.Count;

	public T this[int index]
	{
		get { return list[index]; }
		set
		{
			if (value == null)
				throw new ArgumentNullException(StringTable.GetLabel(-535784526), StringTable.GetLabel(-535784531));
			// Contains scans the whole list, including this slot, so assigning a value equal to
			// the one already at index also throws.
			if (Contains(value))
				throw new InvalidOperationException(StringTable.GetLabel(-535784500) + value + StringTable.GetLabel(-535592585));
			list[index] = value;
			OnChanged();
		}
	}
	IEnumerator<T> IEnumerable<T>.GetEnumerator()
	{
		return list.GetEnumerator();
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return list.GetEnumerator();
	}

	private void OnChanged()
	{
		if (changed != null)
			changed(this, EventArgs.Empty);
	}

	/// <summary>
	/// Replaces the contents with the same null and duplicate checks as Add, then raises the change
	/// event.
	/// </summary>
	public void SetItems(IEnumerable<T> items)
	{
		// Items are checked in a staging list that uses the same comparer. A null or duplicate
		// item throws before list is replaced, which leaves the current contents unchanged.
		// Because the staging list has no handlers, only one event is raised.
		ObservableList<T> staged = new ObservableList<T>(comparer);
		foreach (T item in items)
			staged.Add(item);

		list = staged.list;
		OnChanged();
	}

	public int IndexOf(T item)
	{
		for (var i = 0; i < list.Count; i++)
		{
			if (comparer.Equals(item, list[i]))
				return i;
		}
		return -1;
	}

	public bool Contains(T item)
	{
		return IndexOf(item) >= 0;
	}

	public void Add(T item)
	{
		Insert(Count, item);
	}

	public void Insert(int index, T item)
	{
		if (item == null)
			throw new ArgumentNullException(StringTable.GetLabel(-535784480), StringTable.GetLabel(-535784531));
		if (Contains(item))
			throw new InvalidOperationException(StringTable.GetLabel(-535784500) + item + StringTable.GetLabel(-535592585));
		// An index above Count makes List.Insert throw after the checks pass, and no event is
		// raised.
		list.Insert(index, item);
		OnChanged();
	}

	public bool Remove(T item)
	{
		var index = IndexOf(item);
		if (index >= 0)
		{
			RemoveAt(index);
			return true;
		}
		return false;
	}

	public void RemoveAt(int index)
	{
		list.RemoveAt(index);
		OnChanged();
	}

	public void Clear()
	{
		// The event is raised even when the list was already empty.
		list.Clear();
		OnChanged();
	}

	public void CopyTo(T[] array, int arrayIndex)
	{
		list.CopyTo(array, arrayIndex);
	}
}
