/*
 * Presents a fixed window of count items, starting at offset, over another IList as a list of its
 * own. Reads and writes through the indexer, search, copy and enumeration all go straight to the
 * underlying list, so changes on either side are seen by the other. Insert, RemoveAt, Add, Clear
 * and Remove throw, because the window's length is fixed. Equality compares the list reference,
 * offset and count, not the items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<>))]
internal struct ListSegment<T> : IList<T>, IEquatable<ListSegment<T>>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IList<T> list;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int offset;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int count;

	public ListSegment(IList<T> list)
	{
		this.list = list ?? throw new ArgumentNullException(StringPool.GetString(-1530272054));
		this.offset = 0;
		this.count = list.Count;
	}

	public ListSegment(IList<T> list, int offset, int count)
	{
		Guard.ThrowIfNull(list, StringPool.GetString(-1530272035));
		if (offset < 0)
			throw new ArgumentOutOfRangeException(StringPool.GetString(-1530272048), offset, StringPool.GetString(-1530272021));
		if (count < 0)
			throw new ArgumentOutOfRangeException(StringPool.GetString(-1530271993), count, StringPool.GetString(-1530272021));
		// Phrased as a subtraction so that offset + count cannot overflow; for a list of 10,
		// offset 7 and count 4 give 3 < 4 and throw.
		if (list.Count - offset < count)
			throw new ArgumentException(StringPool.GetString(-1530271974));

		this.list = list;
		this.offset = offset;
		this.count = count;
	}

	public IList<T> GetList() => this.list;

	public int GetOffset() => this.offset;

	public int Count => this.count;

	public override int GetHashCode() => HashCode.Combine(this.list.GetHashCode(), this.offset, this.count);

	public override bool Equals(object obj)
	{
		if (obj is ListSegment<T> other)
			return this.Equals(other);
		return false;
	}

	/// <summary>
	/// The list is compared by reference, so two segments over equal but distinct lists are
	/// unequal.
	/// </summary>
	public bool Equals(ListSegment<T> other)
		=> other.list == this.list && other.offset == this.offset && other.count == this.count;

	public static bool operator ==(ListSegment<T> left, ListSegment<T> right) => left.Equals(right);

	public static bool operator !=(ListSegment<T> left, ListSegment<T> right) => !(left == right);

	T IList<T>.this[int index]
	{
		get
		{
			// Bounds are checked against the segment, not the list; with offset 5, index 2 reads
			// list[7], and index 4 throws when count is 4 even if the list is longer.
			if (index < 0 || index >= this.count)
				throw new ArgumentOutOfRangeException(StringPool.GetString(-1530271837));
			return this.list[this.offset + index];
		}
		set
		{
			if (index < 0 || index >= this.count)
				throw new ArgumentOutOfRangeException(StringPool.GetString(-1530271818));
			this.list[this.offset + index] = value;
		}
	}

	/// <summary>
	/// Returns the position inside the segment, not in the underlying list, or -1; Contains relies
	/// on the same scan.
	/// </summary>
	private int IndexOfItem(T item)
	{
		var comparer = EqualityComparer<T>.Default;
		for (int i = 0; i < this.count; i++)
		{
			if (comparer.Equals(this.list[this.offset + i], item))
				return i;
		}
		return -1;
	}

	int IList<T>.IndexOf(T item) => this.IndexOfItem(item);

	void IList<T>.Insert(int index, T item) => throw new NotSupportedException();

	void IList<T>.RemoveAt(int index) => throw new NotSupportedException();

	bool ICollection<T>.IsReadOnly => false;

	void ICollection<T>.Add(T item) => throw new NotSupportedException();

	void ICollection<T>.Clear() => throw new NotSupportedException();

	bool ICollection<T>.Contains(T item) => this.IndexOfItem(item) >= 0;

	void ICollection<T>.CopyTo(T[] array, int arrayIndex)
	{
		Guard.ThrowIfNull(array, StringPool.GetString(-1530271799));
		if (arrayIndex < 0)
			throw new ArgumentOutOfRangeException(StringPool.GetString(-1530271779), arrayIndex, StringPool.GetString(-1530271792));
		// Written as a subtraction to avoid overflow; copying 5 items into a 6-slot array from
		// index 2 throws, since only 4 slots remain.
		if (this.count > array.Length - arrayIndex)
			throw new ArgumentException(StringPool.GetString(-1530271759));

		for (int i = 0; i < this.count; i++)
			array[arrayIndex + i] = this.list[this.offset + i];
	}

	bool ICollection<T>.Remove(T item) => throw new NotSupportedException();

	/// <summary>
	/// Items are read lazily on each MoveNext, so the enumerator reflects list changes made during
	/// enumeration and throws if the list shrinks below offset + count.
	/// </summary>
	private IEnumerator<T> EnumerateItems()
	{
		for (int i = 0; i < this.count; i++)
			yield return this.list[this.offset + i];
	}

	IEnumerator<T> IEnumerable<T>.GetEnumerator() => this.EnumerateItems();

	IEnumerator IEnumerable.GetEnumerator() => this.EnumerateItems();
}
