/*
 * Value-type list over a backing array that hands out refs to slots, so callers write elements in
 * place. Because it is a struct, copies share the array but keep their own count, so it must be
 * held and passed by ref. Once Grow replaces the array, refs and spans taken earlier no longer
 * point into it.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal struct GrowableArray<T>
{
	public GrowableArray(T[] items, int count)
	{
		// Wraps the given array as is; count is not checked against its length.
		this.items = items;
		this.count = count;
	}

	public GrowableArray(int capacity)
	{
		// Zero capacity uses the shared empty array, so the first Append grows it to 4.
		this.items = ((capacity == 0) ? Array.Empty<T>() : new T[capacity]);
		this.count = 0;
	}

	public int GetCount()
	{
		return this.count;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ref T this[int index]
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			return ref this.items[index];
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Span<T> AsSpan(int start, int length)
	{
		return new Span<T>(this.items, start, length);
	}

	public ref T Append(out int index)
	{
		T[] array = this.items;
		index = this.count;
		this.count = index + 1;
		int position = index;
		// count is raised before the bounds check, and the slot index is the old count; the
		// unsigned compare also sends a negative index to the growth path.
		if ((uint)position < (uint)array.Length)
		{
			return ref array[position];
		}
		this.Grow();
		return ref this.items[position];
	}

	public ref T Append(int length, out int start)
	{
		bool grown;
		return ref this.Append(length, out start, out grown);
	}

	public ref T Append(int length, out int start, out bool grown)
	{
		T[] array = this.items;
		start = this.count;
		this.count = start + length;
		int position = start;
		// The array is grown unless the new count stays below its length; grown lets the caller
		// know that refs taken earlier are stale.
		if ((uint)this.count < (uint)array.Length)
		{
			grown = false;
			return ref array[position];
		}
		grown = true;
		this.Grow();
		return ref this.items[position];
	}

	public void RemoveRange(int start, int length)
	{
		this.count -= length;
		// Shifts the tail left over the removed range: count 10, start 2, length 3 gives count 7
		// and moves 5 items from index 5 to index 2. Slots past count keep their old values.
		Array.Copy(this.items, start + length, this.items, start, this.count - start);
	}

	public void Shrink(int length)
	{
		this.count -= length;
	}

	public void FilterInto<TPredicateContext>(Span<T> source, TPredicateContext context, Func<T, TPredicateContext, bool> predicate, ref int resultCount, out int start)
	{
		if (resultCount >= 0)
		{
			// Reserves exactly resultCount slots up front and fills them with the first matches;
			// if fewer items match, the remaining reserved slots keep what they held and are still
			// counted.
			this.Append(resultCount, out start);
			int written = 0;
			int sourceIndex = 0;
			while (sourceIndex < source.Length && written < resultCount)
			{
				T item = source[sourceIndex];
				if (predicate(item, context))
				{
					this.items[start + written] = item;
					written++;
				}
				sourceIndex++;
			}
			return;
		}
		// With a negative resultCount, matches are appended one by one and resultCount is then set
		// to how many were added.
		start = this.count;
		foreach (T item in source)
		{
			if (predicate(item, context))
			{
				int index;
				this.Append(out index) = item;
			}
		}
		resultCount = this.count - start;
	}

	private void Grow()
	{
		int size = this.items.Length;
		if (size > 0)
		{
			// Rounds a length that is not a power of two up to the next one, then doubles: 6
			// becomes 8, then 16; the loop below keeps doubling until count fits.
			if ((size & (size - 1)) != 0)
			{
				size--;
				size |= size >> 1;
				size |= size >> 2;
				size |= size >> 4;
				size |= size >> 8;
				size |= size >> 16;
				size++;
			}
			size <<= 1;
		}
		else
		{
			size = 4;
		}
		while (size < this.count)
		{
			size <<= 1;
		}
		Array.Resize(ref this.items, size);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private T[] items;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int count;
}
