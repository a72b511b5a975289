using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// As a struct, a copy shares _items but keeps its own _count, so mutate one variable or work
/// through a ref.
/// </summary>
internal struct ListBuffer<T0>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private T0[] _items;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _count;


	public ListBuffer(T0[] array, int count)
	{
		_items = array;
		_count = count;
	}

	public ListBuffer(int capacity)
	{
		// Zero capacity shares the empty array; the first Allocate grows it to 4.
		_items = capacity is 0 ? Array.Empty<T0>() : new T0[capacity];
		_count = 0;
	}

	public int GetCount()
	{
		return _count;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ref T0 this[int index]
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get => ref _items[index];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Span<T0> AsSpan(int start, int length)
	{
		return new Span<T0>(_items, start, length);
	}

	/// <summary>
	/// Returns a reference to an element at a specific position in the collection.
	/// </summary>
	/// <param name="start">The position at zero-based index.</param>
	/// <returns>The reference to an element.</returns>
	public ref T0 Allocate(out int start)
	{
		var array = _items;
		start = _count;
		_count = start + 1;

		// The unsigned comparison folds the bounds check into one test.
		if ((uint) start < (uint) array.Length)
		{
			return ref array[start];
		}

		Grow();
		return ref _items[start];
	}

	/// <summary>
	/// Returns a reference to elements at a specific position in the collection.
	/// </summary>
	/// <param name="count">The number of elements to return.</param>
	/// <param name="start">The position at zero-based index.</param>
	/// <returns>The reference to an element.</returns>
	public ref T0 Allocate(int count, out int start)
	{
		_ = AllocateRange(count, out start, out bool allocated);
		return ref _items[start];
	}

	/// <summary>
	/// Returns a reference to elements at a specific position in the collection.
	/// </summary>
	/// <param name="count">The number of elements to return.</param>
	/// <param name="start">The position at zero-based index.</param>
	/// <param name="allocated">An indicator whether the list has allocated.</param>
	/// <returns>The reference to an element.</returns>
	public ref T0 AllocateRange(int count, out int start, out bool allocated)
	{
		var array = _items;
		start = _count;
		_count = start + count;

		// The comparison is strict, so a range that ends exactly at the array's end still grows:
		// length 4, count 2, adding 2 grows to 8.
		if ((uint) _count < (uint) array.Length)
		{
			allocated = false;
			return ref array[start];
		}

		allocated = true;
		Grow();
		return ref _items[start];
	}

	/// <summary>
	/// Removes a range of elements.
	/// </summary>
	/// <param name="start">The position at zero-based index.</param>
	/// <param name="count">The number of elements to remove.</param>
	public void RemoveRange(int start, int count)
	{
		// Shifts the tail down: count 10, start 2, count 3 leaves 7 and copies 5 items from index
		// 5 to index 2. Slots past the new count keep their old values.
		_count -= count;
		Array.Copy(_items, start + count, _items, start, _count - start);
	}

	/// <summary>
	/// Reduces the number of elements by <paramref name="count"/>.
	/// </summary>
	/// <param name="count">The count.</param>
	public void Shrink(int count)
	{
		// Only lowers the count; elements are not cleared.
		_count -= count;
	}

	/// <summary>
	/// Adds the items of the specified span that satisfy the predicate.
	/// </summary>
	/// <param name="span">The span.</param>
	/// <param name="predicateContext">The context passed to the predicate.</param>
	/// <param name="predicate">The predicate.</param>
	/// <param name="count">The maximal number of items to add to the list, or a negative number for no limit; in that case it receives the number of items added.</param>
	/// <param name="start">The index in the list where new elements were added.</param>
	public void FilterInPlace<TPredicateContext>(Span<T0> span, TPredicateContext predicateContext, Func<T0, TPredicateContext, bool> predicate, ref int count, out int start)
	{
		// In this branch, count is not updated and all count slots stay reserved, even when fewer
		// items match.
		if (count >= 0)
		{
			_ = Allocate(count, out start);

			int add = 0;
			for (int i = 0; i < span.Length; i++)
			{
				if (add >= count)
				{
					break;
				}

				var item = span[i];
				if (predicate(item, predicateContext))
				{
					_items[start + add] = item;
					add++;
				}
			}
		}
		else
		{
			start = _count;

			for (int i = 0; i < span.Length; i++)
			{
				var item = span[i];
				if (predicate(item, predicateContext))
				{
					Allocate(out _) = item;
				}
			}

			// With no limit, count receives the number of items added.
			count = _count - start;
		}
	}

	private void Grow()
	{
		int oldLength = _items.Length;
		int newLength;

		if (oldLength > 0)
		{
			// A length that is not a power of two is replaced by the count rounded up to one:
			// length 6 with count 7 gives 8, which doubles to 16.
			if (!BitOperations.IsPow2(oldLength))
			{
				// Allocate or re-allocate an array holding a power of two elements
				oldLength = (int) BitOperations.RoundUpToPowerOf2((uint) _count);
			}

			newLength = oldLength << 1;
		}
		else
		{
			// An empty array starts at 4 elements.
			newLength = 4;
		}

		// Large ranges keep doubling: length 4 with count 20 goes 8, 16, 32.
		while (newLength < _count)
		{
			// Ensure enough capacity
			newLength <<= 1;
		}

		Array.Resize(ref _items, newLength);
	}
}
