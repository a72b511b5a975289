/*
 * A read-only IList view whose count and items come from the two delegates on every access, so it
 * reflects whatever the source holds at that moment. Every mutating member throws
 * NotSupportedException, and lookups go through the indexer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

sealed class DelegateList<T> : IList<T>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<int, T> itemGetter;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<int> countGetter;
    public DelegateList(Func<int, T> getItem, Func<int> getCount)
    {
        itemGetter = getItem;
        countGetter = getCount;
    }
    public int Count { get { return countGetter(); } }
    public bool IsReadOnly { get { return true; } }
    public T this[int index]
    {
        get { return itemGetter(index); }
        set { throw new NotSupportedException(); }
    }
    /// <summary>
    /// Count is re-read on each iteration, so enumeration follows a source that grows or shrinks
    /// while the loop runs.
    /// </summary>
    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < Count; i++)
            yield return this[i];
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    public int IndexOf(T item)
    {
        return EnumerableExtras.IndexOf(this, item);
    }
    public bool Contains(T item)
    {
        return IndexOf(item) >= 0;
    }
    /// <summary>
    /// The array must have room for Count items starting at index, or the element write throws.
    /// </summary>
    public void CopyTo(T[] array, int index)
    {
        int n = Count;
        for (int i = 0; i < n; i++)
            array[index + i] = this[i];
    }
    public void Insert(int index, T item)
    {
        throw new NotSupportedException();
    }
    public void Add(T item)
    {
        throw new NotSupportedException();
    }
    public void RemoveAt(int index)
    {
        throw new NotSupportedException();
    }
    public bool Remove(T item)
    {
        throw new NotSupportedException();
    }
    public void Clear()
    {
        throw new NotSupportedException();
    }
}
