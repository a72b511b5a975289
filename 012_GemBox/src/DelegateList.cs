/*
 * Exposes a read-only IList view whose count and items come from the two delegates on every
 * access, so it reflects whatever source they read; every mutating member throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class DelegateList<T> : IList<T>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<int, T> getItem;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<int> getCount;

    public DelegateList(Func<int, T> getter, Func<int> countGetter)
    {
        getItem = getter;
        getCount = countGetter;
    }

    public int Count => getCount();

    public bool IsReadOnly => true;

    public T this[int index]
    {
        get => getItem(index);
        set => throw new NotSupportedException();
    }

    public IEnumerator<T> GetEnumerator()
    {
        // Count is read again on each step, so the loop follows a source that grows or shrinks
        // during enumeration.
        for (int i = 0; i < Count; i++)
            yield return this[i];
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public int IndexOf(T item)
    {
        return EnumerableExtensions.IndexOf(this, item);
    }

    public bool Contains(T item)
    {
        // Any negative index from IndexOf counts as not found.
        return IndexOf(item) >= 0;
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        // Count is read only once here, and the array must have room for that many items starting
        // at arrayIndex.
        int count = Count;
        for (int i = 0; i < count; i++)
            array[arrayIndex + i] = this[i];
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
