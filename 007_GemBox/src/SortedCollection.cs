/*
 * List kept in sort order by a comparer: every add finds its slot with List.BinarySearch, and
 * lookups use the same search, so two items are equal when the comparer returns 0, not when Equals
 * does. Indexed insertion is refused, and setting by index re-sorts, so a written item need not
 * stay at the index it was written to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;

[DebuggerTypeProxy(typeof(CollectionDebugView<>))]
internal sealed class SortedCollection<T> : IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable, IList, ICollection
{
	public SortedCollection() : this(Comparer<T>.Default)
	{
	}

	public SortedCollection(int capacity) : this(capacity, Comparer<T>.Default)
	{
	}

	public SortedCollection(IComparer<T> comparer)
	{
		this.items = new List<T>();
		// A null comparer is accepted here, and List.BinarySearch then falls back to
		// Comparer<T>.Default.
		this.comparer = comparer;
	}

	public SortedCollection(int capacity, IComparer<T> comparer)
	{
		this.items = new List<T>(capacity);
		this.comparer = comparer;
	}

	public int IndexOf(T item)
	{
		// With duplicates BinarySearch may land on any equal element, so the index returned need
		// not be the first one.
		int index = this.items.BinarySearch(item, this.comparer);
		if (index < 0)
		{
			return -1;
		}
		return index;
	}

	public void Insert(int index, T item)
	{
		// Always throws, since a caller-chosen position could break the order; the IList overload
		// below ends up here too.
		throw new NotSupportedException(StringPool.GetString(-1530272455));
	}

	public void RemoveAt(int index)
	{
		this.items.RemoveAt(index);
	}

	public T this[int index]
	{
		get
		{
			return this.items[index];
		}
		set
		{
			// Removes the old item, then adds the new one at its sorted place, which may differ
			// from index.
			this.items.RemoveAt(index);
			this.Add(value);
		}
	}

	public void Add(T item)
	{
		int index = this.items.BinarySearch(item, this.comparer);
		// A miss returns the complement of the insertion point: in [1,3,5], adding 4 gives ~2, so
		// 4 goes at index 2. An equal item is placed at the position of the match found.
		this.items.Insert((index >= 0) ? index : (~index), item);
	}

	public void Clear()
	{
		this.items.Clear();
	}

	public bool Contains(T item)
	{
		return this.items.BinarySearch(item, this.comparer) >= 0;
	}

	public void CopyTo(T[] array, int arrayIndex)
	{
		this.items.CopyTo(array, arrayIndex);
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
			// SyncRoot and IsSynchronized both throw NotSupportedException, so locking through
			// ICollection does not work with this type.
			throw new NotSupportedException();
		}
	}

	public bool IsSynchronized
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	object IList.this[int index]
	{
		get
		{
			return this[index];
		}
		set
		{
			this[index] = (T)value;
		}
	}

	public bool Remove(T item)
	{
		int index = this.items.BinarySearch(item, this.comparer);
		if (index >= 0)
		{
			this.items.RemoveAt(index);
			return true;
		}
		return false;
	}

	public IEnumerator<T> GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	public int Add(object value)
	{
		// The cast throws InvalidCastException for a value of another type; the sorted position
		// used is returned.
		T item = (T)value;
		int index = this.items.BinarySearch(item, this.comparer);
		int position = (index >= 0) ? index : (~index);
		this.items.Insert(position, item);
		return position;
	}

	public bool Contains(object value)
	{
		return this.Contains((T)value);
	}

	public int IndexOf(object value)
	{
		return this.IndexOf((T)value);
	}

	public void Insert(int index, object value)
	{
		this.Insert(index, (T)value);
	}

	public void Remove(object value)
	{
		this.Remove((T)value);
	}

	public void CopyTo(Array array, int index)
	{
		// Copies through a temporary array built by ToArray.
		Array.Copy(this.items.ToArray(), 0, array, index, this.items.Count);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<T> items;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IComparer<T> comparer;
}
