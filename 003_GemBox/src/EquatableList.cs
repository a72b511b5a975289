/*
 * Serves as the base for list types whose equality and hash code are defined by subclasses over
 * the item sequence, and adds IList behaviour to FreezableObject's freezing and cloning. Items sit
 * in a copy-on-write field that starts as a shared empty read-only collection. Every mutator goes
 * through GetWritableItems, which swaps in a private List the first time it finds a read-only
 * collection. Freezing snapshots the items into a read-only wrapper over an array, and cloning
 * gives the copy its own List so the two never share storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

internal abstract class EquatableList<T0> : FreezableObject, IList<T0>, ICollection<T0>, IEnumerable<T0>, IEnumerable
    where T0 : IEquatable<T0>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ReadOnlyCollection<T0> Empty = new ReadOnlyCollection<T0>((IList<T0>)Array.Empty<T0>());

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IList<T0> items = EquatableList<T0>.Empty;

    protected abstract bool AreEqual(IList<T0> first, IList<T0> second);

    protected abstract void ComputeHash(ref HashBuilder builder, IList<T0> list);

    /// <summary>
    /// Copy-on-write step: a read-only items collection, either the shared Empty or a frozen
    /// snapshot, is replaced by a new List with the same elements before it is changed.
    /// </summary>
    private IList<T0> GetWritableItems()
    {
        if (items.IsReadOnly)
        {
            items = new List<T0>((IEnumerable<T0>)items);
        }
        return items;
    }

    public T0 this[int index]
    {
        get { return items[index]; }
        set
        {
            SetItem(index, value);
        }
    }

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsReadOnly
    {
        // Reports the frozen state, not whether the current items collection happens to be
        // read-only.
        get { return IsFrozen(); }
    }

    public sealed override bool Equals(object obj)
    {
        var _ = obj as EquatableList<T0>;
        return _ != null && EqualsCore(_);
    }

    protected bool EqualsCore(EquatableList<T0> other)
    {
        // Returns true at once for the same instance; otherwise the subclass compares the two
        // underlying item lists.
        return (object)this == (object)other || (other != null && AreEqual(items, other.items));
    }

    public sealed override int GetHashCode()
    {
        HashBuilder val;
        val = default(HashBuilder);
        ComputeHash(ref val, items);
        return val.ToHashCode();
    }

    protected override void FreezeMutableFields(object parent)
    {
        if (!items.IsReadOnly)
        {
            // Copies to an array first, so later changes to the old List cannot show through the
            // read-only wrapper.
            items = new ReadOnlyCollection<T0>((IList<T0>)Enumerable.ToArray(items));
        }
    }

    /// <summary>
    /// Pads with default(T0) until index exists; for example, on a two-item list SetExtended(4, x)
    /// adds three defaults and then sets item 4.
    /// </summary>
    public void SetExtended(int index, T0 item)
    {
        while (this.Count <= index)
        {
            Add((T0)default(T0));
        }
        this[index] = item;
    }

    protected override void CloneMutableFields()
    {
        items = new List<T0>((IEnumerable<T0>)items);
    }

    private void InsertItem(int index, T0 item)
    {
        GetWritableItems().Insert(index, item);
    }

    private void RemoveItem(int index)
    {
        GetWritableItems().RemoveAt(index);
    }

    private void SetItem(int index, T0 value)
    {
        GetWritableItems()[index] = value;
    }

    private void ResetItems()
    {
        items = EquatableList<T0>.Empty;
    }

    public int IndexOf(T0 item)
    {
        return items.IndexOf(item);
    }

    public void Insert(int index, T0 item)
    {
        InsertItem(index, item);
    }

    public void RemoveAt(int index)
    {
        RemoveItem(index);
    }

    public void Add(T0 item)
    {
        InsertItem(Count, item);
    }

    public void Clear()
    {
        // Falls back to the shared Empty instead of clearing the current list.
        ResetItems();
    }

    public bool Contains(T0 item)
    {
        return items.Contains(item);
    }

    public void CopyTo(T0[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    public bool Remove(T0 item)
    {
        var num = IndexOf(item);
        if (num >= 0)
        {
            RemoveItem(num);
            return true;
        }
        return false;
    }

    public IEnumerator<T0> GetEnumerator()
    {
        return (IEnumerator<T0>)items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    protected EquatableList()
    {
        items = EquatableList<T0>.Empty;
    }

    protected EquatableList(IEnumerable<T0> collection)
    {
        items = new List<T0>(collection);
    }
}
