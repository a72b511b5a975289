using System;
using System.Buffers;
using System.Runtime.CompilerServices;

#nullable disable
#pragma warning disable CS8605 // Unboxing a possibly null value.
#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.

/// <summary>
/// Provides a stack-only, finite, strongly typed collection.
/// </summary>
/// <typeparam name="T">
/// Specifies the type of elements in the collection.
/// </typeparam>
internal ref struct PooledList2<T>
    where T : System.IEquatable<T>
{
    /// <summary>
    /// Pooled array backing _dataSpan, or null when the span is caller-supplied and must not be
    /// returned to the pool.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private T[] _dataArray;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Span<T> _dataSpan;

    /// <summary>
    /// Number of live elements; always at most _dataSpan.Length.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int _set;

    /// <summary>
    /// Initializes a new instance of the <see cref="PooledList2{T}"/> struct.
    /// </summary>
    /// <param name="members">
    /// Specifies the initial buffer of the stack.
    /// </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public PooledList2(int members)
    {
        // At least 16 slots are rented, and the pool may hand back more than requested.
        this._dataArray = System.Buffers.ArrayPool<T>.Shared.Rent(members < 16 ? 16 : members);
        this._dataSpan = this._dataArray;
        this.SetLength(0);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PooledList2{T}"/> struct.
    /// </summary>
    /// <param name="span">
    /// Specifies the initial buffer of the span.
    /// </param>
    /// <param name="sourceTypeData">
    /// Specifies how the source span is used. Otherwise the span is copied into a pooled array.
    /// </param>
    public PooledList2(System.Span<T> span, PooledList2<T>.BufferMode sourceTypeData)
    {
        if (sourceTypeData == BufferMode.UseAsInitialBuffer)
        {
            // The caller's span holds the data until growth; starts empty and nothing is returned
            // to the pool for it.
            this._dataSpan = span;
            this.SetLength(0);
            this._dataArray = null;
            return;
        }

        if (sourceTypeData == BufferMode.UseAsReferenceData)
        {
            // The span's existing contents count as elements; with no array owned, the first
            // growth copies into a rented array.
            this._dataSpan = span;
            this.SetLength(span.Length);
            this._dataArray = null;
            return;
        }

        // Use shared array pool to reduce the impact of the allocations
        var pool = System.Buffers.ArrayPool<T>.Shared;
        // Requesting at least 16 means an empty source still gets room to grow.
        T[] newSpan = pool.Rent(span.Length > 16 ? span.Length : 16);
        span.CopyTo((System.Span<T>)newSpan);
        this._dataSpan = newSpan;
        this._dataArray = newSpan;

        this.SetLength(span.Length);
    }

    /// <summary>
    /// Gets the capacity of the stack.
    /// </summary>
    /// <returns>The capacity.</returns>
    public int Capacity() => this._dataSpan.Length;

    /// <summary>
    /// Returns the rented buffer to the pool.
    /// </summary>
    public void Release()
    {
        // Count is reset but _dataArray and _dataSpan still point at the returned array, so the
        // list must not be used after Release.
        this.SetLength(0);
        T[] toReturn = this._dataArray;
        if (toReturn != null)
        {
            var pool = System.Buffers.ArrayPool<T>.Shared;
            // Elements are not cleared, so reference-type items stay reachable from the pool.
            pool.Return(toReturn, clearArray: false);
        }
    }

    public readonly int Count() => this._set;

    private void SetLength(int len)
    {
        this._set = len;
    }

    public bool IsFixedSize() => false;

    /// <summary>
    /// Pushes a provided element onto the finite stack.
    /// </summary>
    /// <param name="element">The item to be added to the stack.</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void Add(T element)
    {
        Span<T> spanLocal = this._dataSpan;
        int setLocal = this.Count();
        // The unsigned comparison folds the bounds check into one test and keeps the fast path
        // inlined.
        if ((uint)setLocal < (uint)spanLocal.Length)
        {
            spanLocal[setLocal] = element;
            this.SetLength(setLocal + 1);
        }
        else
        {
            this.AddWithResize(element);
        }
    }

    /// <summary>
    /// Reduce the _set to 0
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void Clear()
    {
        this.SetLength(0);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly bool Contains(T item)
    {
        return this.IndexOf(item) > -1;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly int IndexOf(T item)
    {
        // Only the live prefix is searched, so stale slots past Count never match.
        return this._dataSpan.Slice(0, this.Count()).IndexOf(item);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly void CopyTo2(Span<T> target)
    {
        this._dataSpan.Slice(0, this.Count()).CopyTo(target);
    }

    /// <summary>
    /// Removes the item from the collection preserving the order of the items.
    /// </summary>
    /// <param name="item">Item to be removed.</param>
    /// <returns>A boolean showing whether the removal succeeded.</returns>
    public bool Remove(T item)
    {
        // Null items are never searched and always report false.
        if (item is null)
        {
            return false;
        }

        int index = this.IndexOf(item);
        if (index == -1)
        {
            return false;
        }

        this.RemoveAt(index);
        return true;
    }

    public void Insert(int index, T item)
    {
        int setLocal = this.Count();
        Span<T> spanLocal = this._dataSpan;

        // _set can't be > _dataArray.Length
        if (spanLocal.Length == setLocal)
        {
            // Doubling from a zero count would ask for zero, so at least 16 slots are requested.
            int capacity = setLocal * 2 > 16 ? setLocal * 2 : 16;
            this.EnsureCapacity(capacity);
            spanLocal = this._dataSpan;
        }

        if (index < setLocal)
        {
            // Shifts the tail right by one; the preceding growth guarantees a free slot at the
            // end.
            spanLocal.Slice(index, setLocal - index).CopyTo(spanLocal.Slice(index + 1));
            spanLocal[index] = item;
            setLocal = this.Count();
            this.SetLength(setLocal + 1);
        }
        else if (index == setLocal)
        {
            spanLocal[index] = item;
            setLocal = this.Count();
            this.SetLength(setLocal + 1);
        }
        else
        {
            // Index may equal Count (append) but not exceed it.
            throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898331192));
        }
    }

    /// <summary>
    /// Removes the item by the specified index preserving the order of the items.
    /// </summary>
    /// <param name="index">The index of the item to remove.</param>
    public void RemoveAt(int index)
    {
        int setLocal = this.Count();
        Span<T> spanLocal = this._dataSpan;

        // Negative indexes are not rejected here; Slice throws on them instead.
        if (index >= setLocal)
        {
            throw new System.IndexOutOfRangeException(ResourceStrings.ResolveString(1898427834));
        }

        // Copies everything up to the span's end, not only to Count, so stale slots shift too; the
        // order of live items is kept.
        spanLocal.Slice(index + 1).CopyTo(spanLocal.Slice(index));
        this.SetLength(setLocal - 1);
    }

    /// <summary>
    /// Gets a reference to the element at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the element.</param>
    /// <returns>A reference to the element at the specified index.</returns>
    /// <exception cref="IndexOutOfRangeException">
    /// The <paramref name="index"/> is out of range of the underlying provided span.
    /// </exception>
    [System.Runtime.CompilerServices.IndexerName("Item")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly ref T this[int index]
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get
        {
            // Only the upper bound is checked; a negative index throws from the span indexer.
            if (index >= this.Count())
            {
                throw new System.IndexOutOfRangeException(ResourceStrings.ResolveString(1898427834));
            }

            return ref this._dataSpan[index];
        }
    }

    public void AddRange(System.ReadOnlySpan<T> data)
    {
        int setLocal = this.Count();
        Span<T> spanLocal = this._dataSpan;

        // Grows to capacity plus data length, which always fits because capacity already covers
        // Count.
        if (spanLocal.Length - data.Length - setLocal < 0)
        {
            this.EnsureCapacity(spanLocal.Length + data.Length);
            spanLocal = this._dataSpan;
        }

        data.CopyTo(spanLocal.Slice(setLocal));
        this.SetLength(this.Count() + data.Length);
    }

    public void AddRange(T[] data)
    {
        int setLocal = this.Count();
        T[] dataArrayLocal = this._dataArray;
        Span<T> spanLocal = this._dataSpan;

        if (spanLocal.Length - data.Length - setLocal < 0)
        {
            this.EnsureCapacity(spanLocal.Length + data.Length);
            dataArrayLocal = this._dataArray;
            // After growth _dataArray is always non-null, so copying into the array is valid.
            data.CopyTo(dataArrayLocal, setLocal);
            this.SetLength(this.Count() + data.Length);
            return;
        }

        if (dataArrayLocal != null)
        {
            data.CopyTo(dataArrayLocal, setLocal);
        }
        else
        {
            // Caller-supplied spans have no array, so copy through the span instead.
            data.AsSpan<T>().CopyTo(spanLocal.Slice(setLocal));
        }

        this.SetLength(this.Count() + data.Length);
    }

    /// <summary>
    /// Gets the span of the data.
    /// </summary>
    /// <returns>Span of the data.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly System.Span<T> AsSpan()
    {
        return this._dataSpan.Slice(0, this.Count());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void AddWithResize(T item)
    {
        Span<T> spanLocal = this._dataSpan;

        System.Buffers.ArrayPool<T> pool = System.Buffers.ArrayPool<T>.Shared;

        if (this._dataArray == null)
        {
            // A caller span of length zero still gets 16 slots, because of the minimum below.
            int toInitialize = spanLocal.Length * 2;
            T[] toReturnNull = pool.Rent(toInitialize > 16 ? toInitialize : 16);
            ((ReadOnlySpan<T>)spanLocal).CopyTo((System.Span<T>)toReturnNull);
            // Indexing at the old span length assumes the list was full, which holds because Add
            // only comes here when Count equals capacity.
            toReturnNull[spanLocal.Length] = item;
            this._dataArray = toReturnNull;
            this._dataSpan = toReturnNull;

            int setLocal = this.Count();
            this.SetLength(setLocal + 1);
            return;
        }

        T[] toReturn = this._dataArray;

        // Doubles the pooled array's length, which can exceed the span when the pool
        // over-allocated.
        int capacity = toReturn.Length * 2;
        T[] toInserted = pool.Rent(capacity);
        int toReturnLength = toReturn.Length;
        System.Array.Copy(toReturn, 0, toInserted, 0, toReturnLength);
        toInserted[toReturnLength] = item;
        this._dataArray = toInserted;
        this._dataSpan = toInserted;
        // Count becomes old array length plus one, which equals old Count plus one only while the
        // list is full.
        this.SetLength(toReturnLength + 1);

        // The old array goes back to the pool only after the data has been copied out of it.
        pool.Return(toReturn, clearArray: false);
    }

    public void EnsureCapacity(int capacity)
    {
        // Never shrinks; requests at or below the current capacity do nothing.
        if (capacity <= this._dataSpan.Length)
        {
            return;
        }

        var pool = System.Buffers.ArrayPool<T>.Shared;
        T[] newArray = pool.Rent(capacity);

        Span<T> spanLocal = this._dataSpan;
        spanLocal.CopyTo((System.Span<T>)newArray);
        this._dataSpan = newArray;

        if (this._dataArray != null)
        {
            // Caller-supplied spans are not pooled, so only a rented array is returned.
            pool.Return(this._dataArray, clearArray: false);
        }

        this._dataArray = newArray;
    }

    /// <summary>
    /// Sorts the elements in the collection using the specified <see cref="System.Collections.Generic.IComparer{T}"/>.
    /// </summary>
    /// <param name="comparer">
    /// The <see cref="System.Collections.Generic.IComparer{T}"/> implementation to use when comparing elements, or null to use the default comparer.
    /// </param>
    public void Sort(System.Collections.Generic.IComparer<T> comparer)
    {
        // Lists still backed by a caller span are sorted through a temporary copy.
        if (this._dataArray == null)
        {
            T[] temp = this.AsSpan().ToArray();
            System.Array.Sort<T>(temp, comparer);
            temp.AsSpan<T>().CopyTo(this._dataSpan);
            return;
        }

        System.Array.Sort<T>(this._dataArray, 0, this.Count(), comparer);
    }

    /// <summary>
    /// Returns an enumerator that iterates through the stack.
    /// </summary>
    /// <returns>An enumerator that iterates over the stack.</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly Enumerator2 GetEnumerator() => new Enumerator2(this._dataSpan.Slice(0, this.Count()));

    /// <summary>
    /// An enumerator over the collection.
    /// </summary>
    public ref struct Enumerator2
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly Span<T> _data;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _index;

        /// <summary>
        /// Initializes a new instance of the <see cref="Enumerator2"/> struct.
        /// </summary>
        /// <param name="size">The data to enumerate.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public Enumerator2(Span<T> size)
        {
            this._data = size;
            // Starts before the first element, so MoveNext must be called before Current.
            this._index = -1;
        }

        /// <summary>
        /// Gets the current element of the enumeration.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public readonly ref T Current() => ref this._data[this._index];

        /// <summary>
        /// Advances the enumerator to the next element of the enumeration.
        /// </summary>
        /// <returns>true if the enumerator was successfully advanced to the next element, false if the enumerator has reached the end of the collection.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public bool MoveNext() => ++this._index < _data.Length;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Reset() => this._index = -1;
    }

    /// <summary>
    /// Defines options how the data are added.
    /// </summary>
    public enum BufferMode
    {
        /// <summary>
        /// Use provided span as the initial buffer
        /// </summary>
        UseAsInitialBuffer,

        /// <summary>
        /// Use provided span as the reference data. Doesn't allocate and sets the pointer
        /// </summary>
        UseAsReferenceData,

        /// <summary>
        /// Copy a provided span
        /// </summary>
        Copy
    }
}
