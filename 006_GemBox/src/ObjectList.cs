/*
 * Provides an ordered, list-backed collection of content items that can be added at either end and
 * removed by index or at the ends. Every insertion passes through InsertItem, which calls
 * OnItemAdding before the item is placed. Removal by index calls OnItemRemoved after the item is
 * taken out. Membership is decided by the item's GetSource() being this list, not by scanning. The
 * IList set-indexer, Insert and RemoveAt throw NotSupportedException, as do the base class's
 * remove-by-item and clear hooks. The other sealed hook overrides forward to the public members.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal abstract class ObjectList<T> : ObjectListBase<T>, IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable where T : ContentBase
{
    internal readonly List<T> items = new List<T>();

    private protected ObjectList()
    {
    }

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    private protected override sealed int GetCountValue()
    {
        return Count;
    }

    public T First
    {
        get
        {
            // First and Last return default(T) on an empty list instead of throwing.
            if (items.Count <= 0)
            {
                return default(T);
            }

            return items[0];
        }
    }

    private protected override sealed T FirstValue
    {
        get
        {
            return First;
        }
    }

    public T Last
    {
        get
        {
            if (items.Count <= 0)
            {
                return default(T);
            }

            return items[items.Count - 1];
        }
    }

    private protected override sealed T LastValue
    {
        get
        {
            return Last;
        }
    }

    public T this[int index]
    {
        get
        {
            return items[index];
        }
    }

    /// <summary>
    /// OnItemAdding runs first, so if it throws, the item is never inserted.
    /// </summary>
    private void InsertItem(int index, T item)
    {
        OnItemAdding(item);
        items.Insert(index, item);
    }

    public void Add(T item)
    {
        InsertItem(Count, item);
    }

    private protected override sealed void AddItem(T item)
    {
        Add(item);
    }

    public void Append(T item)
    {
        InsertItem(Count, item);
    }

    public void Prepend(T item)
    {
        InsertItem(0, item);
    }

    /// <summary>
    /// An invalid index throws from the list indexer before anything changes. On an empty list,
    /// RemoveLast passes -1 and RemoveFirst passes 0, so both throw.
    /// </summary>
    internal void RemoveAtIndex(int index)
    {
        T item = items[index];
        items.RemoveAt(index);
        OnItemRemoved(item);
    }

    private protected override sealed bool RemoveItem(T item)
    {
        throw new NotSupportedException();
    }

    public void RemoveLast()
    {
        RemoveAtIndex(items.Count - 1);
    }

    public void RemoveFirst()
    {
        RemoveAtIndex(0);
    }

    /// <summary>
    /// Checks only the item's source, so an item whose source is this list counts as present
    /// without a scan. Null gives false.
    /// </summary>
    public bool Contains(T item)
    {
        return (object)item != null && (object)item.GetSource() == (object)this;
    }

    private protected override sealed bool ContainsItem(T item)
    {
        return Contains(item);
    }

    public int IndexOf(T item)
    {
        if (!Contains(item))
        {
            return -1;
        }

        // Runs the linear search only after Contains passes, so a foreign item returns -1 straight
        // away.
        return items.IndexOf(item);
    }

    private protected override sealed void ClearItems()
    {
        throw new NotSupportedException();
    }

    private protected override sealed void CopyItemsTo(T[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    private protected override sealed void CopyToArray(Array array, int index)
    {
        ((ICollection)items).CopyTo(array, index);
    }

    /// <summary>
    /// Returns the struct enumerator so that a foreach over this method's result avoids the boxing
    /// that GetGenericEnumerator incurs.
    /// </summary>
    public List<T>.Enumerator GetItemEnumerator()
    {
        return items.GetEnumerator();
    }

    private protected override sealed IEnumerator<T> GetGenericEnumerator()
    {
        return GetItemEnumerator();
    }

    private protected override sealed IEnumerator GetNonGenericEnumerator()
    {
        return ((IEnumerable)items).GetEnumerator();
    }

    T IList<T>.this[int index]
    {
        get
        {
            return this[index];
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    void IList<T>.Insert(int index, T item)
    {
        throw new NotSupportedException();
    }

    void IList<T>.RemoveAt(int index)
    {
        throw new NotSupportedException();
    }
}
