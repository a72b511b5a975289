/*
 * A growable array list whose backing buffer is exposed for direct access, with Count tracking the
 * live prefix of that buffer. Appends double the capacity when the buffer is full. EnsureCapacity,
 * AppendRef, Advance and GetBuffer let callers write straight into the array. ReserveAndAppend
 * adds a block and returns a segment over it, replacing the list with a fresh one when growth
 * would pass a limit. Removal only shifts elements and lowers the count, and the explicit
 * interface members map the standard collection calls onto these helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ItemList<T> : IList<T>, IReadOnlyList<T>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private T[] items;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int count;

	public ItemList()
	{
		items = Array.Empty<T>();
	}

	/// <summary>
	/// Wraps the given array without copying it and treats every slot as filled.
	/// </summary>
	public ItemList(T[] items)
	{
		this.items = items;
		count = this.items.Length;
	}

	public int Count => count;

	internal T[] GetBuffer() => items;

	/// <summary>
	/// Only the array bound is checked, so callers must keep indexes below Count. Slots past Count
	/// hold stale or default values.
	/// </summary>
	public T this[int index]
	{
		get { return items[index]; }
		internal set { items[index] = value; }
	}

	public ref T GetElementRef(int index)
	{
		return ref items[index];
	}

	internal void EnsureCapacity(int additional)
	{
		int required = count + additional;
		if (required > items.Length)
			Array.Resize(ref items, Math.Max(required, items.Length * 2));
	}

	/// <summary>
	/// There is no capacity check here, so EnsureCapacity must be called first.
	/// </summary>
	internal void AppendUnchecked(T item)
	{
		items[count] = item;
		count++;
	}

	/// <summary>
	/// Raises Count without writing anything. The slots must already hold data, written through
	/// GetBuffer or GetElementRef after EnsureCapacity.
	/// </summary>
	internal void Advance(int length)
	{
		count += length;
	}

	internal void Append(T item)
	{
		if (count >= items.Length)
			Array.Resize(ref items, items.Length != 0 ? items.Length * 2 : 4);
		items[count] = item;
		count++;
	}

	/// <summary>
	/// The returned reference points into the current array. Once a later growth replaces that
	/// array, the reference no longer refers to the list's storage.
	/// </summary>
	internal ref T AppendRef(out int index)
	{
		index = count;
		EnsureCapacity(1);
		count++;
		return ref items[index];
	}

	internal void InsertAt(int index, T item)
	{
		if (count >= items.Length)
			Array.Resize(ref items, items.Length != 0 ? items.Length * 2 : 4);
		// Shifts the tail right by one slot; inserting at Count simply appends.
		if (index < count)
			Array.Copy(items, index, items, index + 1, count - index);
		items[index] = item;
		count++;
	}

	internal void AppendRange(ICollection<T> collection)
	{
		int newCount = count + collection.Count;
		if (newCount > items.Length)
			Array.Resize(ref items, Math.Max(newCount, items.Length * 2));
		collection.CopyTo(items, count);
		count = newCount;
	}

	internal static ListSegment2<T> ReserveAndAppend(ref ItemList<T> list, ListSegment2<T> segment, int maxCapacity)
	{
		int addCount = segment.Count;
		int start = list.count;
		int end = start + addCount;
		if (Grow(ref list, addCount, list.items.Length, maxCapacity, ref start, ref end))
		{
			T[] separate = new T[addCount];
			segment.CopyTo(separate, 0);
			return new ListSegment2<T>(new ItemList<T>(separate), 0, addCount);
		}
		segment.CopyTo(list.items, start);
		list.count = end;
		return new ListSegment2<T>(list, start, addCount);
	}

	internal static ListSegment2<T> ReserveAndAppend<TInput, TContext>(ref ItemList<T> list, ListSegment2<TInput> segment, int maxCapacity, Func<TInput, TContext, T> converter, TContext context)
	{
		int addCount = segment.Count;
		int start = list.count;
		int end = start + addCount;
		if (Grow(ref list, addCount, list.items.Length, maxCapacity, ref start, ref end))
		{
			T[] separate = new T[addCount];
			segment.CopyTo(separate, 0, converter, context);
			return new ListSegment2<T>(new ItemList<T>(separate), 0, addCount);
		}
		segment.CopyTo(list.items, start, converter, context);
		list.count = end;
		return new ListSegment2<T>(list, start, addCount);
	}

	/// <summary>
	/// Returns true when the block alone reaches maxCapacity; the caller then copies the block into
	/// a separate, exactly sized list and leaves list untouched. Otherwise capacity doubles until
	/// it holds end. For example, capacity 4, count 3 and adding 6 gives end 9 and capacity 16.
	/// With maxCapacity 20 the array is resized to 16. With maxCapacity 10, capacity is halved
	/// while it exceeds 6 (16, 8, 4) and then doubled once to 8, and list becomes a new list of
	/// that size with start 0 and end 6.
	/// </summary>
	private static bool Grow(ref ItemList<T> list, int addCount, int capacity, int maxCapacity, ref int start, ref int end)
	{
		if (end > capacity)
		{
			capacity = capacity == 0 ? 1 : capacity << 1;
			while (end > capacity)
				capacity <<= 1;

			if (capacity > maxCapacity)
			{
				if (addCount >= maxCapacity)
					return true;

				if (capacity > addCount)
				{
					do
					{
						capacity >>= 1;
					}
					while (capacity > addCount);
					capacity <<= 1;
				}

				list = new ItemList<T>();
				list.items = new T[capacity];
				list.count = start = 0;
				end = addCount;
			}
			else
			{
				Array.Resize(ref list.items, capacity);
			}
		}
		return false;
	}

	internal void RemoveRange(int index, int removeCount)
	{
		// For example, Count 5 with 2 removed at index 1 sets Count to 3 and moves items 3 and 4
		// down to slots 1 and 2. A removeCount of at least Count empties the list. Vacated slots
		// keep their old references.
		if (removeCount < count)
		{
			count -= removeCount;
			Array.Copy(items, index + removeCount, items, index, count - index);
			return;
		}
		count = 0;
	}

	internal void Reset()
	{
		count = 0;
	}

	/// <summary>
	/// Array.BinarySearch requires the first Count elements to be sorted.
	/// </summary>
	internal int BinarySearch(T item)
	{
		return Array.BinarySearch(items, 0, count, item);
	}

	internal void CopyRange(int sourceIndex, T[] destination, int destinationIndex, int length)
	{
		Array.Copy(items, sourceIndex, destination, destinationIndex, length);
	}

	internal void CopyRange<TOutput, TContext>(int sourceIndex, TOutput[] destination, int destinationIndex, int length, Func<T, TContext, TOutput> converter, TContext context)
	{
		for (int i = 0; i < length; i++)
			destination[destinationIndex + i] = converter(items[sourceIndex + i], context);
	}

	internal T[] ToArray(int start, int length)
	{
		if (length == 0)
			return Array.Empty<T>();
		T[] result = new T[length];
		CopyRange(start, result, 0, result.Length);
		return result;
	}

	internal T[] ToArray()
	{
		return ToArray(0, count);
	}

	internal TOutput[] ToArray<TOutput, TContext>(int start, int length, Func<T, TContext, TOutput> converter, TContext context)
	{
		if (length == 0)
			return Array.Empty<TOutput>();
		TOutput[] result = new TOutput[length];
		CopyRange(start, result, 0, result.Length, converter, context);
		return result;
	}

	internal ReadOnlySpan<T> AsSpan()
	{
		return new ReadOnlySpan<T>(items, 0, count);
	}

	internal bool TrueForAll(int start, int length, Predicate<T> match)
	{
		for (int end = start + length; start < end; start++)
		{
			if (!match(items[start]))
				return false;
		}
		return true;
	}

	internal static string BuildString(ItemList<char> chars, int start, int length)
	{
		return new string(chars.items, start, length);
	}

	public ArrayEnumerator<T> GetCursor()
	{
		return new ArrayEnumerator<T>(items, count);
	}

	bool ICollection<T>.IsReadOnly => false;

	T IList<T>.this[int index]
	{
		get { return this[index]; }
		set { this[index] = value; }
	}

	void IList<T>.Insert(int index, T item)
	{
		InsertAt(index, item);
	}

	void IList<T>.RemoveAt(int index)
	{
		RemoveRange(index, 1);
	}

	int IList<T>.IndexOf(T item)
	{
		return Array.IndexOf(items, item, 0, count);
	}

	void ICollection<T>.Add(T item)
	{
		Append(item);
	}

	bool ICollection<T>.Remove(T item)
	{
		int index = Array.IndexOf(items, item, 0, count);
		if (index >= 0)
		{
			RemoveRange(index, 1);
			return true;
		}
		return false;
	}

	void ICollection<T>.Clear()
	{
		Reset();
	}

	bool ICollection<T>.Contains(T item)
	{
		return Array.IndexOf(items, item, 0, count) >= 0;
	}

	void ICollection<T>.CopyTo(T[] array, int arrayIndex)
	{
		Array.Copy(items, 0, array, arrayIndex, count);
	}

	IEnumerator<T> IEnumerable<T>.GetEnumerator()
	{
		return GetCursor();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetCursor();
	}
}
