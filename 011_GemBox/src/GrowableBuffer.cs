/// <summary>
/// A value-type list over an array plus a count. Reserve returns refs to the next slots and grows
/// the array when they fall outside it, while RemoveRange and Truncate only lower the count. Copies
/// share the array until one of them grows, but each keeps its own count.
/// </summary>
internal struct GrowableBuffer<T0>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private T0[] array;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int index;

	public GrowableBuffer(T0[] attributeBuffer, int attributeCount)
	{
		array = attributeBuffer;
		index = attributeCount;
	}

	public GrowableBuffer(int capacity)
	{
		array = capacity == 0 ? System.Array.Empty<T0>() : new T0[capacity];
		index = 0;
	}

	public int GetCount()
	{
		return this.index;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public ref T0 this[int index]
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		get
		{
			return ref this.array[index];
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public System.Span<T0> AsSpan(int start, int length)
	{
		return new(this.array, start, length);
	}

	public ref T0 Reserve(out int index)
	{
		var array = this.array;
		index = this.index;
		this.index = index + 1;
		// The count is raised before the check, so Grow already sees the size it must reach; the
		// uint cast also rejects negative indexes.
		if ((uint)index < (uint)array.Length)
		{
			return ref array[index];
		}

		this.Grow();
		return ref this.array[index];
	}

	public ref T0 Reserve(int count, out int index)
	{
		bool growsArray;

		return ref this.Reserve(count, out index, out growsArray);
	}

	public ref T0 Reserve(int count, out int index, out bool growsArray)
	{
		var array = this.array;
		index = this.index;
		this.index += count;
		// The comparison is strict, so a reservation that exactly fills the array still grows it:
		// length 4, count 0, reserve 4 gives count 4, and 4 < 4 fails.
		if ((uint)this.index < (uint)array.Length)
		{
			growsArray = false;
			return ref array[index];
		}

		growsArray = true;
		this.Grow();
		return ref this.array[index];
	}

	public void RemoveRange(int start, int length)
	{
		this.index -= length;
		// The count is lowered first, so the tail length is count minus start: count 10, removing
		// 3 from start 2 leaves 7 and moves 5 items from index 5 down to index 2.
		System.Array.Copy(this.array, start + length, this.array, start, this.index - start);
	}

	public void Truncate(int count)
	{
		this.index -= count;
	}

	public void WhereInto<TPredicateContext>(System.Span<T0> items, TPredicateContext context, System.Func<T0, TPredicateContext, bool> predicate, ref int count, out int index)
	{
		// With a non-negative count, that many slots are reserved up front and at most count
		// matches are copied, so unmatched slots keep their old contents. With a negative count,
		// every match is appended and count is set to the number added.
		if (count >= 0)
		{
			this.Reserve(count, out index);

			int attributeCountNew = 0;

			for (int i = 0; i < items.Length; i++)
			{
				if (attributeCountNew >= count)
				{
					break;
				}

				var item = items[i];

				if (predicate(item, context))
				{
					this.array[index + attributeCountNew] = item;
					++attributeCountNew;
				}
			}
		}
		else
		{
			index = this.index;
			for (int i = 0; i < items.Length; i++)
			{
				var item = items[i];

				if (predicate(item, context))
				{
					this.Reserve(out _) = item;
				}
			}
			count = this.index - index;
		}
	}

	private void Grow()
	{
		int capacity = this.array.Length;
		if (capacity > 0)
		{
			if (!System.Numerics.BitOperations.IsPow2(capacity))
			{
				// A capacity that is not a power of two is rebased on the count: length 6 and
				// count 7 round up to 8, then double to 16.
				capacity = (int)System.Numerics.BitOperations.RoundUpToPowerOf2((uint)this.index);
			}

			capacity <<= 1;
		}
		else
		{
			// An empty array starts at 4 and the loop below doubles it until it holds the count; a
			// count of 10 goes 4, 8, 16.
			capacity = 4;
		}

		while (capacity < this.index)
		{
			capacity <<= 1;
		}

		System.Array.Resize(ref this.array, capacity);
	}
}
