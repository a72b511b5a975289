/*
 * A list base class that can be frozen, holding its elements in _items, which starts as a shared
 * empty read-only collection. Every write goes through GetWritableList, which first replaces a
 * read-only _items with a private List copy, so the shared empty instance is never changed.
 * Freezing swaps a writable list for a read-only collection over an array snapshot, and cloning
 * gives the copy its own List. Equality and hashing are sealed here, but elements are compared and
 * hashed through the abstract ListsEqual and AddListHash that subclasses supply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

internal abstract partial class FreezableList<T> : FreezableObject, IList<T> where T : IEquatable<T>
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
                                   private static readonly ReadOnlyCollection<T> s_empty = new(Array.Empty<T>());
                                                                   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                private IList<T> _items = s_empty;
private T[] ToArrayCopy()
    {
        T[] result = new T[((ICollection<T>)this).Count];                  CopyTo(result, 0);
        return result;
    }
/// <summary>
/// Copy-on-write: a read-only _items (the shared empty collection or a frozen snapshot) is copied
/// into a new List and stored, so later writes reuse that List.
/// </summary>
private IList<T> GetWritableList() => _items.IsReadOnly ? (_items = new List<T>(_items)) : _items;
protected FreezableList()
                            {
                                _items = s_empty;
                            }
protected FreezableList(IEnumerable<T> elements)
                            {
                                _items = new List<T>(elements);
                            }
public sealed override bool Equals(object? obj) => obj is FreezableList<T> list && ContentEquals(list);
/// <summary>
/// The same instance short-circuits to true, and a null argument gives false.
/// </summary>
protected bool ContentEquals(FreezableList<T>? list) =>
        ReferenceEquals(this, list) || (list is not null && ListsEqual(_items, list._items));
protected abstract bool ListsEqual(IList<T> x, IList<T> y);
public sealed override int GetHashCode()
    {
        HashCode result = default;
        AddListHash(ref result, _items);
        return result.ToHashCode();
    }
protected abstract void AddListHash(ref HashCode hashCode, IList<T> list);

/// <inheritdoc />
    protected override void FreezeMutableFields(object? options)
    {
        // ToArray takes a snapshot, so the frozen view no longer shares storage with the previous
        // List.
        if (!_items.IsReadOnly)
            _items = new ReadOnlyCollection<T>(_items.ToArray());
    }

/// <summary>
/// Pads with default values until index exists, then sets it. On a list of 1 item, index 3 adds
/// three defaults and overwrites the last one.
/// </summary>
public void SetItemPadded(int index, T element)
{
while (Count <= index) Add(default!);
this[index] = element;
}
/// <summary>
/// Gives the clone its own List, so writes to the clone don't reach the source's items.
/// </summary>
protected override void CloneMutableFields() => _items = new List<T>(_items);
private void InsertCore(int index, T item) => GetWritableList().Insert(index, item);
private void RemoveAtCore(int index) => GetWritableList().RemoveAt(index);
private void SetCore(int index, T value) => GetWritableList()[index] = value;
/// <summary>
/// Resets to the shared empty collection instead of clearing in place, so the next write allocates
/// a new List.
/// </summary>
private void ClearCore() => _items = s_empty;
public int IndexOf(T item) => _items.IndexOf(item);
public void Insert(int index, T item) => InsertCore(index, item);
public void RemoveAt(int index) => RemoveAtCore(index);
public void Add(T item) => InsertCore(Count, item);
public void Clear() => ClearCore();
public bool Contains(T item) => _items.Contains(item);
public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);
public bool Remove(T item)
    {
        int index = IndexOf(item);
        if (index < 0)
            return false;

        RemoveAtCore(index);
        return true;
    }
public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
public int Count => _items.Count;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsReadOnly => __n44dea60454ba82cc968c3c5e();
public T this[int index]
{
    get => _items[index];
    set => SetCore(index, value);
}
}
