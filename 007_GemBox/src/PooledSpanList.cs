/*
 * Growable list whose items live in a Span: either a caller-supplied buffer or an array rented
 * from the shared ArrayPool. rawArray is non-null only when the list owns a rented array; growth
 * rents a larger array, copies the span into it and returns the previous rented array to the pool,
 * never the caller's buffer. As a ref struct it lives only on the stack, and Dispose must run to
 * give the rented array back. IndexOf, Contains and Remove compare items through IEquatable.
 */
using System;
using System.Collections.Generic;

#nullable disable

internal
ref struct PooledSpanList<T>
	where T : System.IEquatable<T>
{
	/// <summary>
	/// The rented array the list must return; null while the items live in a caller's buffer.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private T[] rawArray;

	/// <summary>
	/// Current storage; its length is the capacity, and only the first count slots hold items.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Span<T> span;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int count;


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public PooledSpanList(int capacity)
	{
		// At least 16 slots are requested, and the pool may hand back a larger array, so Capacity
		// can exceed the argument; a capacity of 5 yields at least 16.
		this.rawArray = System.Buffers.ArrayPool<T>.Shared.Rent(capacity < 16 ? 16 : capacity);
		this.span = this.rawArray;
		this.count = 0;
	}

	/// <summary>
	/// UseAsInitialBuffer starts empty on the caller's memory, UseAsReferenceData treats the whole
	/// buffer as items, and any other mode copies the buffer into a rented array of at least 16
	/// slots. In the first two modes, once the buffer is outgrown the items move to a rented array
	/// and the caller's buffer is no longer written.
	/// </summary>
	public PooledSpanList(System.Span<T> buffer, BufferMode mode)
	{
		if (mode == BufferMode.UseAsInitialBuffer)
		{
			this.span = buffer;
			this.count = 0;
			this.rawArray = null;
		}
		else if (mode == BufferMode.UseAsReferenceData)
		{
			this.span = buffer;
			this.count = buffer.Length;
			this.rawArray = null;
		}
		else
		{
			var rawArray = System.Buffers.ArrayPool<T>.Shared.Rent(buffer.Length > 16 ? buffer.Length : 16);
			buffer.CopyTo(rawArray);
			this.span = rawArray;
			this.rawArray = rawArray;
			this.count = buffer.Length;
		}
	}


	public int Capacity()
	{
		return this.span.Length;
	}

	/// <summary>
	/// The array goes back uncleared, so old items stay visible to its next renter; rawArray still
	/// points at it, so the list must not be used afterwards.
	/// </summary>
	public void Dispose()
	{
		this.Count(0);

		if (this.rawArray != null)
			System.Buffers.ArrayPool<T>.Shared.Return(this.rawArray, false);
	}


	public readonly int Count()
	{
        return this.count;
    }

	private void Count(int value)
	{
		this.count = value;
    }


	public bool IsReadOnly()
	{
		return false;
    }


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)] public
	void Add(T item)
	{
		var span = this.span;
		var index = this.Count();

		if (index < span.Length)
		{
			span[index] = item;
			this.Count(index + 1);
			return;
		}

		this.AddWithResize(item);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public void Clear()
	{
		this.Count(0);
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public readonly bool Contains(T item)
	{
		return this.IndexOf(item) > -1;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public readonly int IndexOf(T item)
	{
		// Only the first Count slots are searched, so stale values past the end never match.
		var span = this.span.Slice(0, this.Count());

        return System.MemoryExtensions.IndexOf(span, item);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public readonly void CopyTo(System.Span<T> span)
	{
		this.span.Slice(0, this.Count()).CopyTo(span);
	}


	public bool Remove(T item)
	{
		// A null item returns false without a search; otherwise only the first equal item is
		// removed.
		if (item is null)
			return false;

		var index = this.IndexOf(item);

		if (index == -1)
			return false;

		this.RemoveAt(index);
		return true;
	}

	public void Insert(int index, T item)
	{
		var count = this.Count();
		var span = this.span;

		// A full list doubles its capacity before the insert, asking for at least 16 slots.
		if (span.Length == count)
		{
			this.EnsureCapacity(count * 2 > 16 ? count * 2 : 16);
			span = this.span;
		}

		// An index equal to count appends; a larger index throws, so the items never have gaps.
		if (index == count)
		{
			span[index] = item;
			this.Count(this.Count() + 1);
		}
		else if (index < count)
		{
			// Example: with count 3, inserting at 1 moves items 1 and 2 to slots 2 and 3, then
			// writes the new item at 1.
			span.Slice(index, count - index).CopyTo(span.Slice(index + 1));
			span[index] = item;
			this.Count(this.Count() + 1);
		}
		else
			throw new System.ArgumentOutOfRangeException(nameof(index));
	}

	public void RemoveAt(int index)
	{
		var count = this.Count();
		var span = this.span;

		// An index at or past count throws IndexOutOfRangeException.
		if (index >= count)
			throw new System.IndexOutOfRangeException();

		count--;

		// Shifts everything after index down one slot, unused slots past count included.
		span.Slice(index + 1).CopyTo(span.Slice(index));
		this.Count(count);
	}


	[System.Runtime.CompilerServices.IndexerName("Item")]
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly ref T this[int index]
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		get
		{
			// The ref return lets callers assign items in place; slots past count are rejected
			// even though the span has them.
			if (index >= this.Count())
				throw new System.IndexOutOfRangeException();

			return ref this.span[index];
		}
	}


	public void AddRange(System.ReadOnlySpan<T> items)
	{
		var count = this.Count();
		var span = this.span;

		// Example: capacity 16, count 10 and 8 new items give 16 - 8 - 10 = -2, so the capacity
		// grows to 24 before copying.
		if ((span.Length - items.Length - count) < 0)
		{
			this.EnsureCapacity(span.Length + items.Length);
			span = this.span;
		}

		items.CopyTo(span.Slice(count));
		this.Count(this.Count() + items.Length);
	}

	public void AddRange(T[] items)
	{
		var count = this.Count();
		var rawArray = this.rawArray;
		var span = this.span;

		if ((span.Length - items.Length - count) < 0)
		{
			this.EnsureCapacity(span.Length + items.Length);

			// EnsureCapacity always leaves a rented array in rawArray, so the copy can target it
			// directly.
			rawArray = this.rawArray;

			items.CopyTo(rawArray, count);
            this.Count(this.Count() + items.Length);

            return;
        }
		else if (rawArray != null)
		{
			items.CopyTo(rawArray, count);
        }
		else
		{
			items.AsSpan().CopyTo(span.Slice(count));
        }

        this.Count(this.Count() + items.Length);
    }


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public readonly System.Span<T> AsSpan()
	{
		return this.span.Slice(0, this.Count());
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void AddWithResize(T item)
	{
		// The caller's buffer is outgrown: its items move to a rented array of twice its length,
		// at least 16, and the buffer itself is left with the caller. An 8-slot buffer, for
		// example, moves to a rented array of at least 16.
		if (this.rawArray == null)
		{
			var span = this.span;
			var newCapacity = span.Length * 2;

			var rawArray = System.Buffers.ArrayPool<T>.Shared.Rent(newCapacity > 16 ? newCapacity : 16);
			span.CopyTo(rawArray);
			// Add calls this only when count equals the span length, so the new item goes right
			// after the copied ones.
			rawArray[span.Length] = item;

			this.rawArray = rawArray;

			this.span = rawArray;
			var index = this.Count();

			this.Count(index + 1);
		}
		else
		{
			var rawArray = this.rawArray;
			var newArray = System.Buffers.ArrayPool<T>.Shared.Rent(rawArray.Length * 2);

			// rawArray.Length stands for count here, which holds because span is rawArray and Add
			// found it full.
			var count = rawArray.Length;
			System.Array.Copy(rawArray, 0, newArray, 0, count);
			newArray[count] = item;

			this.rawArray = newArray;
			this.span = newArray;

            this.Count(count + 1);

			System.Buffers.ArrayPool<T>.Shared.Return(rawArray, false);
		}
	}

	public void EnsureCapacity(int newCapacity)
	{
		var span = this.span;

		// Does nothing when the span already has newCapacity slots; otherwise the whole span, not
		// just the items, is copied over.
		if (newCapacity <= span.Length)
			return;

		var pool = System.Buffers.ArrayPool<T>.Shared;
		var array = pool.Rent(newCapacity);
		span.CopyTo(array);
		this.span = array;

		// Only a rented array goes back to the pool; a caller's buffer is just dropped.
		if (this.rawArray != null)
			pool.Return(this.rawArray, false);

		this.rawArray = array;
	}

	/// <summary>
	/// A list on a caller's span is sorted through a temporary copy.
	/// </summary>
	public void Sort(IComparer<T> comparer)
	{
		if (this.rawArray == null)
		{
			T[] temp = this.AsSpan().ToArray();
			System.Array.Sort(temp, comparer);
			temp.AsSpan().CopyTo(this.span);
			return;
		}

		// Rented storage is sorted in place over the first Count items; slots past count are left
		// as they are.
		System.Array.Sort(this.rawArray, 0, this.Count(), comparer);
	}


	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public readonly Enumerator2 GetEnumerator()
	{
		// The enumerator captures the current slice, so later growth or count changes are not seen
		// by it.
		return new Enumerator2(this.span.Slice(0, this.Count()));
	}


#pragma warning disable CA1815 // Override equals and operator equals on value types
	public ref struct Enumerator2
#pragma warning restore CA1815 // Override equals and operator equals on value types
    {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly Span<T> span;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int index;


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public Enumerator2(Span<T> span)
		{
			this.span = span;
			// -1 marks the position before the first item.
			this.index = -1;
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void Reset()
		{
			this.index = -1;
		}
	}

	/// <summary>
	/// Chooses how the span constructor treats the buffer it is given.
	/// </summary>
	public enum BufferMode
	{
		UseAsInitialBuffer,
		UseAsReferenceData,
		Copy,
	}
}
