/*
 * Keeps items in a List ordered by the comparer, which defaults to Comparer<T0>.Default. Every Add
 * finds its slot with BinarySearch, and IndexOf, Contains and Remove search the same way, so all
 * of them depend on that order holding. Setting an element by index removes it and adds the new
 * value back, so the value may land at another index. The non-generic IList members cast to T0 and
 * forward to the generic ones.
 */
using SC = System.Collections;

using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<>))]
internal sealed class SortedCollection<T0> : System.Collections.Generic.IList<T0>, SC.IList
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.List<T0> items;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.IComparer<T0> comparer;

	public SortedCollection()
		: this(System.Collections.Generic.Comparer<T0>.Default)
	{
	}

	public SortedCollection(int capacity)
		: this(capacity, System.Collections.Generic.Comparer<T0>.Default)
	{
	}

	public SortedCollection(System.Collections.Generic.IComparer<T0> comparer)
	{
		items = new System.Collections.Generic.List<T0>();
		this.comparer = comparer;
	}

	public SortedCollection(int capacity, System.Collections.Generic.IComparer<T0> comparer)
	{
		items = new System.Collections.Generic.List<T0>(capacity);
		this.comparer = comparer;
	}

	public int IndexOf(T0 item)
	{
		// With equal items present, BinarySearch may return any one of their indexes, not
		// necessarily the first.
		var i = items.BinarySearch(item, comparer);
		if (i < 0)
		{
			return -1;
		}
		return i;
	}

	public void Insert(int index, T0 item)
	{
		// Always throws; items are placed only by Add, which takes the position from the comparer.
		throw new System.NotImplementedException(ResourceStrings.GetString(-1865302425));
	}

	public void RemoveAt(int index)
	{
		items.RemoveAt(index);
		return;
	}

	public T0 this[int index] // indexer
	{
		get
		{
			T0 r;
			r = items[index];
			return r;
		}
		set
		{
			// For example, items 1, 3, 5 with index 0 set to 4 become 3, 4, 5.
			items.RemoveAt(index);
			Add(value);
			return;
		}
	}

	public void Add(T0 item)
	{
		var j = items.BinarySearch(item, comparer);
		// A miss returns the complement of the insertion point. Adding 4 to 1, 3, 5 gets ~2, so 4
		// goes in at index 2. A duplicate goes in at the index of whichever match was found.
		items.Insert(j >= 0 ? j : ~j, item);
		return;
	}

	public void Clear()
	{
		items.Clear();
		return;
	}

	public bool Contains(T0 item)
	{
		return items.BinarySearch(item, comparer) >= 0;
	}

	public void CopyTo(T0[] array, int arrayIndex)
	{
		items.CopyTo(array, arrayIndex);
		return;
	}

	public int Count
	{
		get
		{
			int r;
			r = items.Count;
			return r;
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	public bool IsFixedSize
	{
		get
		{
			return false;
		}
	}

	public object SyncRoot
	{
		get
		{
			throw new System.NotImplementedException();
		}
	}

	public bool IsSynchronized
	{
		get
		{
			throw new System.NotImplementedException();
		}
	}

	object SC.IList.this[int index] // Explicit Interface implementation: indexer
	{
		get
		{
			return this[index];
		}
		set
		{
			this[index] = (T0)value;
		}
	}

	public bool Remove(T0 item)
	{
		var i = items.BinarySearch(item, comparer);
		if (i >= 0)
		{
			items.RemoveAt(i);
			return true;
		}
		return false;
	}

	public System.Collections.Generic.IEnumerator<T0> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	SC.IEnumerator SC.IEnumerable.GetEnumerator() // Explicit Interface implementation: method
	{
		return GetEnumerator();
	}

	public int Add(object value)
	{
		var item = (T0)value;
		var i = items.BinarySearch(item, comparer);
		var index = i >= 0 ? i : ~i;
		items.Insert(index, item);
		// Returns the slot actually used, which is the sorted position rather than the end.
		return index;
	}

	public bool Contains(object value)
	{
		return Contains((T0)value);
	}

	public int IndexOf(object value)
	{
		return IndexOf((T0)value);
	}

	public void Insert(int index, object value)
	{
		Insert(index, (T0)value);
	}

	public void Remove(object value)
	{
		Remove((T0)value);
	}

	public void CopyTo(System.Array array, int index)
	{
		System.Array.Copy(items.ToArray(), 0, array, index, items.Count);
	}
}
