/// <summary>
/// A growable array whose ranges are handed out as Slice views over the same backing buffer, with
/// count marking how much of the buffer is live. Inserting, appending or resizing grows the buffer
/// through EnsureCapacity, which replaces the array. Slices, refs and GetBuffer results obtained
/// earlier keep pointing at the old array.
/// </summary>
internal sealed class SliceList<T> : System.Collections.Generic.IEnumerable<T>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private T[] items;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int count;

	public SliceList()
	{
		// Starts with room for 32 items.
		items = new T[32];
	}

	public T[] GetBuffer()
	{
		return items;
	}

	public int GetCount()
	{
		return count;
	}

	public void SetCount(int newCount)
	{
		// Growth within the existing buffer clears the newly exposed slots, which may still hold
		// values from earlier removals. A reallocated buffer is already default past count.
		// Shrinking only lowers count.
		if (!EnsureCapacity(newCount) && newCount > count)
		{
			System.Array.Clear(items, count, newCount - count);
		}
		count = newCount;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private bool EnsureCapacity(int required)
	{
		if (required <= items.Length)
		{
			return false;
		}
		// Doubles the size up to 1,048,576 items, then grows by that amount. For example, a buffer
		// of 32 needing 40 becomes 64, and a required size larger than the step is used directly.
		int capacity = ((items.Length >= 1048576) ? (items.Length + 1048576) : (items.Length * 2));
		if (capacity < required)
		{
			capacity = required;
		}
		T[] newItems = new T[capacity];
		System.Array.Copy(items, 0, newItems, 0, count);
		items = newItems;
		return true;
	}

	public void Clear()
	{
		// Values stay in the buffer; only count is reset.
		count = 0;
	}

	public Slice<T> Insert(int index, int length, bool clear)
	{
		EnsureCapacity(count + length);
		// Items from index onward shift right by length; without clear, the opened gap still holds
		// the old values. For count 5, Insert(2, 3) moves items 2 to 4 into slots 5 to 7 and
		// returns the slice at 2 of length 3.
		if (index < count)
		{
			System.Array.Copy(items, index, items, index + length, count - index);
		}
		count += length;
		if (clear)
		{
			System.Array.Clear(items, index, length);
		}
		return Slice(index, length);
	}

	public Slice<T> InsertSlice(int index, Slice<T> slice)
	{
		Slice<T> result = Insert(index, slice.GetLength(), clear: false);
		System.Array.Copy(slice.GetArray(), slice.GetOffset(), items, index, slice.GetLength());
		return result;
	}

	public Slice<T> AppendNew(int length, bool clear)
	{
		return Insert(count, length, clear);
	}

	public Slice<T> Append(Slice<T> slice)
	{
		int start = count;
		EnsureCapacity(count + slice.GetLength());
		count += slice.GetLength();
		System.Array.Copy(slice.GetArray(), slice.GetOffset(), items, start, slice.GetLength());
		return Slice(start, slice.GetLength());
	}

	public void RemoveRange(int index, int length)
	{
		// Out-of-range starts do nothing and lengths past the end are cut. With count 10,
		// RemoveRange(7, 5) removes 3 items and needs no copy.
		if (index >= count)
		{
			return;
		}
		if (index + length >= count)
		{
			length = count - index;
		}
		if (index + length < count)
		{
			System.Array.Copy(items, index + length, items, index, count - (index + length));
		}
		count -= length;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public ref T this[int index]
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		get
		{
			// Checked against count, not capacity, and the returned ref points into the current
			// buffer only.
			if (index < 0 || index >= count)
			{
				throw new System.ArgumentOutOfRangeException(StringTable.GetString(-1060901973));
			}
			return ref items[index];
		}
	}

	public Slice<T> Slice(int offset, int length)
	{
		if (offset < 0 || offset + length > count)
		{
			System.Runtime.CompilerServices.DefaultInterpolatedStringHandler defaultInterpolatedStringHandler = new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(53, 3);
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetString(-1060901954));
			defaultInterpolatedStringHandler.AppendFormatted(offset);
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetString(-1060705800));
			defaultInterpolatedStringHandler.AppendFormatted(length);
			defaultInterpolatedStringHandler.AppendLiteral(StringTable.GetString(-1060901991));
			defaultInterpolatedStringHandler.AppendFormatted(count);
			throw new System.ArgumentOutOfRangeException(defaultInterpolatedStringHandler.ToStringAndClear());
		}
		return new Slice<T>(items, offset, length);
	}

	public Slice<T> AsSlice()
	{
		return Slice(0, count);
	}

	public System.Collections.Generic.IEnumerable<Slice<T>> SplitBy(T separator)
	{
		int start = 0;
		for (int i = 0; i < GetCount(); i++)
		{
			// Lazy: yields the part before each separator, including empty parts for adjacent
			// separators, and always yields a final part, so an empty list gives one empty slice.
			if (items[i].Equals(separator))
			{
				yield return Slice(start, i - start);
				start = i + 1;
			}
		}
		yield return Slice(start, GetCount() - start);
	}

	public int Replace(T oldValue, T newValue)
	{
		int replaced = 0;
		for (int i = 0; i < GetCount(); i++)
		{
			if (items[i].Equals(oldValue))
			{
				items[i] = newValue;
				replaced++;
			}
		}
		return replaced;
	}

	System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
	{
		// Enumerates the buffer and count captured at this call.
		return new ArrayEnumerator<T>(items, 0, count);
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return new ArrayEnumerator<T>(items, 0, count);
	}
}
