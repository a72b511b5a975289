/*
 * Keeps a list of IndirectObject items and writes itself into each item's owner field. That field
 * lets Contains and Remove decide membership without searching the list. TryAdd claims only
 * unowned items, and throws for an item another set owns. Dispose releases ownership but keeps the
 * list; the ICollection Clear releases ownership and then empties the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<IndirectObject>))]
internal sealed class OwnedItemSet : ICollection<IndirectObject>, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Queue<DataNode2> pendingQueue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<IndirectObject> list = new List<IndirectObject>();

    internal OwnedItemSet() { }

    public int Count
    {
        get { return list.Count; }
    }

    /// <summary>
    /// Three outcomes: false if this set already owns the item, true after claiming an unowned
    /// item, InvalidOperationException if another owner holds it. A null item throws when its owner
    /// field is read.
    /// </summary>
    public bool TryAdd(IndirectObject item)
    {
        if (item.owner == this)
            return false;

        if (item.owner == null)
        {
            item.owner = this;
            list.Add(item);
            return true;
        }

        throw new InvalidOperationException();
    }

    public bool Contains(IndirectObject item)
    {
        // A null item gives a null owner, which never equals this, so the result is false.
        return (item?.owner) == this;
    }

    public void Dispose()
    {
        // Only the owner fields are reset; Count and enumeration still report the items
        // afterwards.
        foreach (var item in list)
            item.owner = null;
    }

    internal ReadOnlyCollection<IndirectObject> GetReadOnlyItems()
    {
        return list.AsReadOnly();
    }

    #region ICollection<T>

    bool ICollection<IndirectObject>.IsReadOnly
    {
        get { return false; }
    }

    void ICollection<IndirectObject>.Add(IndirectObject item)
    {
        // The result is discarded, so adding an item this set already owns is silently ignored.
        TryAdd(item);
    }

    bool ICollection<IndirectObject>.Remove(IndirectObject item)
    {
        if (item == null)
            return false;

        // Only items this set owns are removed; list.Remove then does a linear search for the
        // item.
        if (item.owner == this)
        {
            item.owner = null;
            list.Remove(item);
            return true;
        }

        return false;
    }

    void ICollection<IndirectObject>.Clear()
    {
        Dispose();

        list.Clear();
    }

    void ICollection<IndirectObject>.CopyTo(IndirectObject[] array, int arrayIndex)
    {
        list.CopyTo(array, arrayIndex);
    }

    IEnumerator<IndirectObject> IEnumerable<IndirectObject>.GetEnumerator()
    {
        return ((IEnumerable<IndirectObject>)list).GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return ((System.Collections.IEnumerable)list).GetEnumerator();
    }

    #endregion
}
