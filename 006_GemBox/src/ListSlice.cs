/*
 * A read-only window over count items of an ArrayBuffer, starting at offset. Indexing, Slice and
 * the enumerator turn slice-relative positions into buffer positions by adding offset, and Slice
 * stacks windows by adding offsets. Equality and hashing go by the items' contents in order, not
 * by buffer or offset. The mutating IList and ICollection members throw NotSupportedException. The
 * copy, search and array helpers pass offset and count either to ArrayBuffer members or to Array
 * methods over the array that llq returns.
 */
using System;
using System.Collections;

internal readonly struct ListSlice<T0> : System.IEquatable<ListSlice<T0>>, System.Collections.Generic.IList<T0>, System.Collections.Generic.ICollection<T0>, System.Collections.Generic.IEnumerable<T0>, System.Collections.IEnumerable, System.Collections.Generic.IReadOnlyList<T0>, System.Collections.Generic.IReadOnlyCollection<T0>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ArrayBuffer<T0> items;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int offset;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int count;
    internal ListSlice(ArrayBuffer<T0> items, int offset, int count)
    {
        this.items = items;
        this.offset = offset;
        this.count = count;
    }
    public int Count
    {
        get
        {
            return count;
        }
    }
    internal ArrayBuffer<T0> GetItems()
    {
        return items;
    }
    /// <summary>
    /// Slice index k reads items[offset + k], so with offset 3, index 2 reads buffer position 5.
    /// The index is not checked against count here.
    /// </summary>
    public T0 this[int index]
    {
        get
        {
            return items[offset + index];
        }
    }
    /// <summary>
    /// start is relative to this slice, so slicing a slice at offset 3 from start 2 gives offset 5.
    /// length is not checked against this slice's count.
    /// </summary>
    public ListSlice<T0> Slice(int start, int length)
    {
        return new ListSlice<T0>(items, offset + start, length);
    }
    public override bool Equals(object obj)
    {
        if (obj is ListSlice<T0>)
        {
            ListSlice<T0> other = (ListSlice<T0>)obj;
            return Equals(other);
        }
        return false;
    }
    public bool Equals(ListSlice<T0> other)
    {
        return ContentEquals(other, System.Collections.Generic.EqualityComparer<T0>.Default);
    }
    /// <summary>
    /// Two slices are equal when their counts match and their items match pairwise under comparer,
    /// whatever buffers or offsets back them. Two empty slices are always equal.
    /// </summary>
    internal bool ContentEquals(ListSlice<T0> other, System.Collections.Generic.IEqualityComparer<T0> comparer)
    {
        if (other.count != count)
        {
            return false;
        }
        for (int i = 0; i < count; i++)
        {
            if (!comparer.Equals(this[i], other[i]))
            {
                return false;
            }
        }
        return true;
    }
    public override int GetHashCode()
    {
        return ComputeHashCode(System.Collections.Generic.EqualityComparer<T0>.Default);
    }
    /// <summary>
    /// An empty slice hashes to 0. Otherwise each item's hash is added to HashCombiner in slice
    /// order, the same order in which ContentEquals compares.
    /// </summary>
    internal int ComputeHashCode(System.Collections.Generic.IEqualityComparer<T0> comparer)
    {
        if (count == 0)
        {
            return 0;
        }
        HashCombiner hash;
        hash = default(HashCombiner);
        for (int i = 0; i < count; i++)
        {
            hash.Add(comparer.GetHashCode(this[i]));
        }
        return hash.ToHashCode();
    }
    internal void CopyTo(T0[] destination, int destinationIndex)
    {
        items.lmd(offset, destination, destinationIndex, count);
    }
    internal void CopyTo<TOutput, TContext>(TOutput[] destination, int destinationIndex, System.Func<T0, TContext, TOutput> selector, TContext context)
    {
        items.lmd<TOutput, TContext>(offset, destination, destinationIndex, count, selector, context);
    }
    internal T0[] ToArray()
    {
        return items.lme(offset, count);
    }
    internal TOutput[] ToArray<TOutput, TContext>(System.Func<T0, TContext, TOutput> selector, TContext context)
    {
        return items.lme<TOutput, TContext>(offset, count, selector, context);
    }
    internal bool Exists(System.Predicate<T0> match)
    {
        return items.lmg(offset, count, match);
    }
    /// <summary>
    /// Only for char slices: passes the window's buffer, offset and count to
    /// ArrayBuffer&lt;char&gt;.lmh.
    /// </summary>
    internal static string ToText(ListSlice<char> slice)
    {
        return ArrayBuffer<char>.lmh(slice.items, slice.offset, slice.count);
    }
    public ListSlice<T0>.SliceEnumerator GetEnumerator()
    {
        return new ListSlice<T0>.SliceEnumerator(this);
    }
    bool System.Collections.Generic.ICollection<T0>.IsReadOnly
    {
        get
        {
            return true;
        }
    }
    T0 System.Collections.Generic.IList<T0>.this[int index]
    {
        get
        {
            return this[index];
        }
        set
        {
            throw new System.NotSupportedException();
        }
    }
    void System.Collections.Generic.IList<T0>.Insert(int index, T0 item)
    {
        throw new System.NotSupportedException();
    }
    void System.Collections.Generic.IList<T0>.RemoveAt(int index)
    {
        throw new System.NotSupportedException();
    }
    /// <summary>
    /// Searches only the window. Array.IndexOf returns a buffer-absolute index, which is turned
    /// back into a slice-relative one, so a match at buffer position offset + k comes back as k.
    /// </summary>
    int System.Collections.Generic.IList<T0>.IndexOf(T0 item)
    {
        int index = System.Array.IndexOf<T0>(items.llq(), item, offset, count);
        return index >= 0 ? index - offset : -1;
    }
    void System.Collections.Generic.ICollection<T0>.Add(T0 item)
    {
        throw new System.NotSupportedException();
    }
    bool System.Collections.Generic.ICollection<T0>.Remove(T0 item)
    {
        throw new System.NotSupportedException();
    }
    void System.Collections.Generic.ICollection<T0>.Clear()
    {
        throw new System.NotSupportedException();
    }
    bool System.Collections.Generic.ICollection<T0>.Contains(T0 item)
    {
        // Searches only the window, count items from offset, in the array that llq returns.
        return System.Array.IndexOf<T0>(items.llq(), item, offset, count) >= 0;
    }
    void System.Collections.Generic.ICollection<T0>.CopyTo(T0[] array, int arrayIndex)
    {
        // Copies straight from the array that llq returns, starting at buffer index offset, into
        // array at arrayIndex.
        System.Array.Copy((System.Array)items.llq(), offset, (System.Array)array, arrayIndex, count);
    }
    System.Collections.Generic.IEnumerator<T0> System.Collections.Generic.IEnumerable<T0>.GetEnumerator()
    {
        // Casting the struct enumerator to the interface boxes it, so interface callers advance
        // their own copy.
        return (System.Collections.Generic.IEnumerator<T0>)GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return (System.Collections.IEnumerator)GetEnumerator();
    }
    public struct SliceEnumerator : System.Collections.Generic.IEnumerator<T0>, System.Collections.IEnumerator, System.IDisposable
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ArrayBuffer<T0> items;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int start;
        /// <summary>
        /// Exclusive end: the buffer index one past the last item, offset + count.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int end;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private T0 current;
        /// <summary>
        /// Buffer index of the next item MoveNext will read, not the index of current.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int position;
        internal SliceEnumerator(ListSlice<T0> slice)
        {
            items = slice.items;
            start = slice.offset;
            end = slice.offset + slice.count;
            current = default(T0);
            position = start;
        }
        public T0 Current
        {
            get
            {
                return current;
            }
        }
        public bool MoveNext()
        {
            // Once position passes end, current is reset to default, and every further call
            // returns false until Reset.
            if (position >= end)
            {
                current = default(T0);
                return false;
            }
            current = items[position];
            position++;
            return true;
        }
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return current;
            }
        }
        /// <summary>
        /// Rewinds to start and clears current; it is reachable only through the IEnumerator
        /// interface.
        /// </summary>
        void System.Collections.IEnumerator.Reset()
        {
            current = default(T0);
            position = start;
        }
        void System.IDisposable.Dispose()
        {
        }
    }
}
