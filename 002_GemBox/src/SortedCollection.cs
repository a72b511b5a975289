using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Represents a collection of objects that is maintained in sorted order, where sort order is defined by a comparer.
/// </summary>
[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<>))]
internal sealed class SortedCollection<T> : IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable, IList, ICollection {
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly List<T> list;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly IComparer<T> comparer;

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="SortedCollection{T}"/> class that is empty and has the default initial capacity. 
	/// </summary>
	public SortedCollection() : this(Comparer<T>.Default) { }

	/// <summary>
	/// Initializes a new instance of the <see cref="SortedCollection{T}"/> class that is empty and has the specified initial capacity. 
	/// </summary>
	/// <param name="capacity">The initial number of elements that the <see cref="SortedCollection{T}"/> can contain.</param>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="capacity"/> is less than zero.</exception>
	public SortedCollection(int capacity) : this(capacity, Comparer<T>.Default) { }

	/// <summary>
	/// Initializes a new instance of the <see cref="SortedCollection{T}"/> class that is empty and has the specified comparer.
	/// </summary>
	/// <param name="comparer">The implementation of the <see cref="IComparer{T}"/> generic interface to use when comparing elements</param>
	public SortedCollection(IComparer<T> comparer) {
		this.list = new List<T>();
		this.comparer = comparer;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SortedCollection{T}"/> class that is empty and has the specified initial capacity and comparer.
	/// </summary>
	/// <param name="capacity">The initial number of elements that the <see cref="SortedCollection{T}"/> can contain.</param>
	/// <param name="comparer">The implementation of the <see cref="IComparer{T}"/> generic interface to use when comparing elements</param>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="capacity"/> is less than zero.</exception>
	public SortedCollection(int capacity, IComparer<T> comparer) {
		this.list = new List<T>(capacity);
		this.comparer = comparer;
	}

	#endregion

	#region IList<T> Members

	/// <summary>
	/// Binary search only finds items when the list is sorted by this comparer; every insertion
	/// path goes through Add, which keeps that order. With equal keys it may return any matching
	/// position, not the first.
	/// </summary>
	public int IndexOf(T item) {
		int rv = this.list.BinarySearch(item, this.comparer);
		return rv < 0 ? -1 : rv;
	}

	/// <summary>
	/// Positional insertion would break the sort order, so it is refused; callers must use Add.
	/// </summary>
	public void Insert(int index, T item) {
		throw new NotImplementedException(ResourceStrings.ResolveString(1898331187));
	}

	public void RemoveAt(int index) {
		this.list.RemoveAt(index);
	}

	public T this[int index] {
		get {
			return this.list[index];
		}
		// A set cannot keep the value at the given index, because that could break the order. It
		// removes the old item and re-inserts the new one at its sorted position, so afterwards
		// index may hold a different item.
		set {
			this.list.RemoveAt(index);
			this.Add(value);
		}
	}

	#endregion

	#region ICollection<T> Members

	/// <summary>
	/// When BinarySearch misses, it returns the bitwise complement of the insertion point; ~index
	/// turns it back. Example: a miss before position 3 returns -4, and ~(-4) is 3. Duplicates are
	/// allowed and go next to an equal item.
	/// </summary>
	public void Add(T item) {
		int index = this.list.BinarySearch(item, this.comparer);
		this.list.Insert(index >= 0 ? index : ~index, item);
	}

	public void Clear() {
		this.list.Clear();
	}

	public bool Contains(T item) {
		return this.list.BinarySearch(item, this.comparer) >= 0;
	}

	public void CopyTo(T[] array, int arrayIndex) {
		this.list.CopyTo(array, arrayIndex);
	}

	public int Count {
		get {
			return this.list.Count;
		}
	}

	public bool IsReadOnly {
		get {
			return false;
		}
	}

	#endregion

	#region IList Members

	public bool IsFixedSize {
		get {
			return false;
		}
	}

	public object SyncRoot {
		get {
			throw new NotImplementedException();
		}
	}

	public bool IsSynchronized {
		get {
			throw new NotImplementedException();
		}
	}

	object IList.this[int index] {
		get {
			return this[index];
		}
		set {
			this[index] = (T)value;
		}
	}

	#endregion

	/// <summary>
	/// Removes only one matching item, and with duplicates it can be any of them. Items equal under
	/// the comparer count as matching even if Equals says otherwise.
	/// </summary>
	public bool Remove(T item) {
		int index;
		if ((index = this.list.BinarySearch(item, this.comparer)) >= 0) {
			this.list.RemoveAt(index);
			return true;
		} else
			return false;
	}

	#region IEnumerable<T> Members

	public IEnumerator<T> GetEnumerator() {
		return this.list.GetEnumerator();
	}

	#endregion

	#region IEnumerable Members

	IEnumerator IEnumerable.GetEnumerator() {
		return this.GetEnumerator();
	}

	#endregion

	#region ICollection Members

	/// <summary>
	/// The return value is the raw search result, not the index where the item landed. It is
	/// negative whenever the item was not already present.
	/// </summary>
	public int Add(object value) {
		T t = (T)value;
		int index = this.list.BinarySearch(t, this.comparer);
		this.list.Insert(index >= 0 ? index : ~index, t);
		return index;
	}

	public bool Contains(object value) {
		return this.Contains((T)value);
	}

	public int IndexOf(object value) {
		return this.IndexOf((T)value);
	}

	public void Insert(int index, object item) {
		this.Insert(index, (T)item);
	}

	public void Remove(object item) {
		this.Remove((T)item);
	}

	/// <summary>
	/// Copies through a temporary array so that any Array type works as the target.
	/// </summary>
	public void CopyTo(Array array, int index) {
		System.Array.Copy(this.list.ToArray(), 0, array, index, this.list.Count);
	}

	#endregion
}
