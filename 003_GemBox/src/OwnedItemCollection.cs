/*
 * Holds PdfIndirectObject items whose amyc field records their owning collection, so an item can
 * belong to only one such collection at a time. TryAdd claims unowned items and refuses items
 * owned elsewhere. Contains and Remove decide by that field, not by searching the list. Dispose
 * releases ownership of every item but keeps the list, while Clear releases ownership and then
 * empties the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<PdfIndirectObject>))]
sealed class OwnedItemCollection: ICollection<PdfIndirectObject>, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly List<PdfIndirectObject> items = new List<PdfIndirectObject>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal Queue<ICollectionItem> PendingQueue;

    internal OwnedItemCollection()
    {}

    public int Count
    {
        get => items.Count;
    }

    public bool TryAdd(PdfIndirectObject item)
    {
        // Adding an item a second time returns false and does not duplicate it.
        if (item.amyc == this)
        {
            return false;
        }
        else if (item.amyc == null)
        {
            item.amyc = this;
            this.items.Add(item);
            return true;
        }
        else
        {
            // An item already owned by another collection cannot be moved here without first being
            // removed.
            throw new InvalidOperationException();
        }
    }

    bool ICollection<PdfIndirectObject>.IsReadOnly => false;

    /// <summary>
    /// Through the interface, a repeated add is silently ignored.
    /// </summary>
    void ICollection<PdfIndirectObject>.Add(PdfIndirectObject item) => this.TryAdd(item);
    /// <summary>
    /// A null item gives false.
    /// </summary>
    public bool Contains(PdfIndirectObject item) => item?.amyc == this;

    bool ICollection<PdfIndirectObject>.Remove(PdfIndirectObject item)
    {
        if (item == null)
        {
            return false;
        }

        if (item.amyc == this)
        {
            item.amyc = null;
            this.items.Remove(item);

            return true;
        }
        else
        {
            return false;
        }
    }

    void ICollection<PdfIndirectObject>.Clear()
    {
        this.Dispose();
        this.items.Clear();
    }

    void ICollection<PdfIndirectObject>.CopyTo(PdfIndirectObject[] array, int index) => this.items.CopyTo(array, index);

    /// <summary>
    /// Clears only the owner field, so Count and the enumeration still show the items afterwards.
    /// </summary>
    public void Dispose()
    {
        foreach (var item in items)
        {
            item.amyc = null;
        }
    }

    internal ReadOnlyCollection<PdfIndirectObject> AsReadOnly() => this.items.AsReadOnly();

    IEnumerator<PdfIndirectObject> IEnumerable<PdfIndirectObject>.GetEnumerator() => this.items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => this.items.GetEnumerator();
}
