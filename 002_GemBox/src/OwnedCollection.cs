/*
 * Keeps an ordered list of components that this collection owns, and decides membership by each
 * item's container instead of by searching the list. Insertion runs the base InsertCore hook
 * before the item enters Items, and removal takes the item out of Items before calling
 * RemoveAtCore. RemoveCore, ClearCore, the IList indexer setter, Insert and RemoveAt all throw
 * NotSupportedException, so items leave only through RemoveItemAt, RemoveFirst or RemoveLast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

abstract class OwnedCollection<T0> : ItemCollection<T0>, IList<T0>
    where T0 : Component
{
    /// <summary>
    /// The backing list in insertion order; every read, copy and enumeration goes through it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly List<T0> Items = new List<T0>();

    private protected OwnedCollection()
    {
    }

    public int Count
    {
        get { return Items.Count; }
    }

    [SpecialName]
    private protected sealed override int CountItems()
    {
        return Count;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 First
    {
        // On an empty collection this returns default instead of throwing, and Last does the same.
        get { return (Items.Count <= 0) ? default : Items[0]; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected sealed override T0 FirstItemCore
    {
        get { return First; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 Last
    {
        get { return (Items.Count <= 0) ? default : Items[Items.Count - 1]; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected sealed override T0 LastItemCore
    {
        get { return Last; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 this[int index]
    {
        get { return Items[index]; }
    }

    private void InsertAt(int index, T0 item)
    {
        // The hook runs first, so if it throws, the item never reaches Items.
        InsertCore(item);
        Items.Insert(index, item);
    }

    public void Add(T0 item)
    {
        // Add and Append behave the same; both insert at the end.
        InsertAt(Count, item);
    }

    private protected sealed override void AddCore(T0 item)
    {
        Add(item);
    }

    public void Append(T0 item)
    {
        InsertAt(Count, item);
    }

    public void Prepend(T0 item)
    {
        InsertAt(0, item);
    }

    internal void RemoveItemAt(int index)
    {
        // A bad index throws from the list before anything changes. This includes -1, which
        // RemoveLast passes on an empty collection.
        var item = Items[index];
        Items.RemoveAt(index);
        // The hook runs after the item is already gone from Items.
        RemoveAtCore(item);
    }

    private protected sealed override bool RemoveCore(T0 item)
    {
        throw new NotSupportedException();
    }

    public void RemoveLast()
    {
        RemoveItemAt(Items.Count - 1);
    }

    public void RemoveFirst()
    {
        RemoveItemAt(0);
    }

    public bool Contains(T0 item)
    {
        // An item counts as contained only when its container is this very collection. A null
        // item, or one owned by another container, returns false.
        return item != null && (object)item.GetContainer() == this;
    }

    private protected sealed override bool ContainsCore(T0 item)
    {
        return Contains(item);
    }

    public int IndexOf(T0 item)
    {
        // Checking ownership first returns -1 without scanning the list for items owned elsewhere.
        if (!Contains(item))
            return -1;
        return Items.IndexOf(item);
    }

    private protected sealed override void ClearCore()
    {
        throw new NotSupportedException();
    }

    private protected sealed override void CopyToCore(T0[] array, int arrayIndex)
    {
        Items.CopyTo(array, arrayIndex);
    }

    private protected sealed override void CopyItems(Array array, int index)
    {
        ((ICollection)Items).CopyTo(array, index);
    }

    public List<T0>.Enumerator GetItemEnumerator()
    {
        return Items.GetEnumerator();
    }

    private protected sealed override IEnumerator<T0> __ncba28c4f6187e8a40065e3d4()
    {
        return GetItemEnumerator();
    }

    private protected sealed override IEnumerator CreateEnumerator()
    {
        return ((IEnumerable)Items).GetEnumerator();
    }

    T0 IList<T0>.this[int index]
    {
        get { return this[index]; }
        set { throw new NotSupportedException(); }
    }

    void IList<T0>.Insert(int index, T0 item) => throw new NotSupportedException();
    void IList<T0>.RemoveAt(int index) => throw new NotSupportedException();
}
