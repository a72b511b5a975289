/*
 * Keeps a list of TItem that is a subset of a larger shared list of TBase, the mirror, and applies
 * each change to both so the items keep the same relative order in each. Adds, inserts and
 * removals go to both lists. The Move methods reorder the item in the mirror first, then shift it
 * within items only past neighbours that belong to this list. Other mirror entries keep their
 * relative order, and each own item is expected to be present in the mirror.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class MirroredList<TItem, TBase> : IList<TItem> where TItem : TBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IList<TItem> items;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IList<TBase> mirror;

    public MirroredList(IList<TBase> mirror)
    {
        // The own list starts empty even when the mirror already has entries; only items added
        // through this class are tracked.
        items = new List<TItem>();
        this.mirror = mirror;
    }

    public TItem this[int index]
    {
        get
        {
            return items[index];
        }
        set
        {
            // Finds the old item's slot in the mirror before overwriting it, so the new value
            // takes the same place; the mirror must hold the old item.
            int mirrorIndex = mirror.IndexOf(items[index]);
            items[index] = value;
            mirror[mirrorIndex] = value;
        }
    }

    public int Count => items.Count;

    public bool IsReadOnly => items.IsReadOnly;

    public void Add(TItem item)
    {
        items.Add(item);
        mirror.Add(item);
    }

    public void Clear()
    {
        // Removes only this list's items from the mirror, each by its first occurrence, and leaves
        // the mirror's other entries in place.
        foreach (TItem item in items)
        {
            mirror.Remove(item);
        }
        items.Clear();
    }

    public bool Contains(TItem item)
    {
        return items.Contains(item);
    }

    public void CopyTo(TItem[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    public IEnumerator<TItem> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    public int IndexOf(TItem item)
    {
        return items.IndexOf(item);
    }

    public void Insert(int index, TItem item)
    {
        bool atEnd = index == items.Count;
        items.Insert(index, item);
        // The first item has no neighbour to place against, so it goes to the end of the mirror.
        if (items.Count == 1)
        {
            mirror.Add(item);
            return;
        }
        if (atEnd)
        {
            mirror.Insert(mirror.Count, item);
            return;
        }
        if (index == 0)
        {
            mirror.Insert(0, item);
            return;
        }
        // A middle insert goes just before its successor's mirror slot. For example, with items
        // [a,c] and mirror [a,x,c], Insert(1,b) looks up c at 2, giving mirror [a,x,b,c].
        TItem following = items[index + 1];
        int mirrorIndex = mirror.IndexOf(following);
        mirror.Insert(mirrorIndex, item);
    }

    public bool Remove(TItem item)
    {
        bool removed = items.Remove(item);
        if (removed)
        {
            mirror.Remove(item);
        }
        return removed;
    }

    public void RemoveAt(int index)
    {
        TItem item = items[index];
        items.RemoveAt(index);
        mirror.Remove(item);
    }

    /// <summary>
    /// Does nothing when the item is missing from the mirror or is already last there; items is
    /// reordered only when the item is not already last in it.
    /// </summary>
    public void MoveToEnd(TItem item)
    {
        int mirrorIndex = mirror.IndexOf(item);
        if (mirrorIndex == -1 || mirrorIndex == mirror.Count - 1)
        {
            return;
        }
        mirror.RemoveAt(mirrorIndex);
        mirror.Add(item);
        int index = items.IndexOf(item);
        if (index == -1 || index == items.Count - 1)
        {
            return;
        }
        items.RemoveAt(index);
        items.Add(item);
    }

    /// <summary>
    /// Swaps the item with its mirror successor, and changes items only if that successor is one of
    /// its own items. For example, with mirror [a,x,b] and items [a,b], MoveDown(a) gives mirror
    /// [x,a,b] and leaves items unchanged.
    /// </summary>
    public void MoveDown(TItem item)
    {
        int mirrorIndex = mirror.IndexOf(item);
        if (mirrorIndex == -1 || mirrorIndex == mirror.Count - 1)
        {
            return;
        }
        TBase next = mirror[mirrorIndex + 1];
        mirror.RemoveAt(mirrorIndex);
        mirror.Insert(mirrorIndex + 1, item);
        if (!(next is TItem nextItem) || items.IndexOf(nextItem) == -1)
        {
            return;
        }
        int index = items.IndexOf(item);
        if (index == -1 || index == items.Count - 1)
        {
            return;
        }
        items.RemoveAt(index);
        items.Insert(index + 1, item);
    }

    public void MoveToFront(TItem item)
    {
        int mirrorIndex = mirror.IndexOf(item);
        if (mirrorIndex <= 0)
        {
            return;
        }
        mirror.RemoveAt(mirrorIndex);
        mirror.Insert(0, item);
        int index = items.IndexOf(item);
        if (index <= 0)
        {
            return;
        }
        items.RemoveAt(index);
        items.Insert(0, item);
    }

    public void MoveUp(TItem item)
    {
        int mirrorIndex = mirror.IndexOf(item);
        if (mirrorIndex <= 0)
        {
            return;
        }
        TBase previous = mirror[mirrorIndex - 1];
        mirror.RemoveAt(mirrorIndex);
        mirror.Insert(mirrorIndex - 1, item);
        if (!(previous is TItem previousItem) || items.IndexOf(previousItem) == -1)
        {
            return;
        }
        int index = items.IndexOf(item);
        if (index <= 0)
        {
            return;
        }
        items.RemoveAt(index);
        items.Insert(index - 1, item);
    }

    /// <summary>
    /// Moves the item offset places in the mirror, falling back to MoveToFront or MoveToEnd when
    /// the target reaches either end. It then moves the item in items by the number of its own
    /// items that it passed.
    /// </summary>
    public void MoveBy(TItem item, int offset)
    {
        if (offset == 0)
        {
            return;
        }
        int mirrorIndex = mirror.IndexOf(item);
        if (mirrorIndex == -1 || (mirrorIndex == 0 && offset < 0 || mirrorIndex == mirror.Count - 1 && offset > 0))
        {
            return;
        }
        if (mirrorIndex + offset <= 0)
        {
            MoveToFront(item);
            return;
        }
        if (mirrorIndex + offset >= mirror.Count - 1)
        {
            MoveToEnd(item);
            return;
        }
        mirror.RemoveAt(mirrorIndex);
        mirror.Insert(mirrorIndex + offset, item);
        int shift;
        TBase passed;
        int forward, backward;
        int index = items.IndexOf(item);
        if (index == -1)
        {
            return;
        }
        shift = 0;
        if (offset > 0)
        {
            // Reads the mirror after the move, where the slots from mirrorIndex up to the target
            // hold the entries passed over. For example, with mirror [a,x,b,c] and items [a,b,c],
            // MoveBy(a,2) gives mirror [x,b,a,c] and counts only b, so shift is 1 and items become
            // [b,a,c].
            for (forward = mirrorIndex; forward < mirrorIndex + offset; forward++)
            {
                passed = mirror[forward];
                if (passed is TItem passedItem && items.IndexOf(passedItem) != -1)
                {
                    shift++;
                }
            }
        }
        else
        {
            // Going backward, the item now sits at the target and the passed entries lie just
            // after it, so each own item found there lowers shift by one.
            for (backward = mirrorIndex; backward > mirrorIndex + offset; backward--)
            {
                passed = mirror[backward];
                if (passed is TItem passedItem && items.IndexOf(passedItem) != -1)
                {
                    shift--;
                }
            }
        }
        items.RemoveAt(index);
        items.Insert(index + shift, item);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable)items).GetEnumerator();
    }
}
