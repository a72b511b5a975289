/// <summary>
/// Keeps a list of T items whose members also sit in a shared target list of the base type, which
/// may hold other elements too, in the same relative order. Each change goes to both lists.
/// Additions and insertions place the item in the target next to its neighbours from items, and
/// removals take it out of both. The Move methods reorder the target first and then bring items
/// into line, while lookups such as IndexOf and Contains read items alone.
/// </summary>
internal sealed class SyncedList<T, TBase> : System.Collections.Generic.IList<T> where T : TBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.IList<T> items;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.IList<TBase> target;

    public SyncedList(System.Collections.Generic.IList<TBase> target)
    {
        items = new System.Collections.Generic.List<T>();
        this.target = target;
    }

    public T this[int index]
    {
        get
        {
            return items[index];
        }
        set
        {
            // Finds the old item's slot in the target before overwriting it, since afterwards the
            // old item can no longer be located; the new value takes that same slot.
            var targetIndex = target.IndexOf(items[index]);
            items[index] = value;
            target[targetIndex] = value;
        }
    }

    public int Count
    {
        get { return items.Count; }
    }

    public bool IsReadOnly
    {
        get { return items.IsReadOnly; }
    }

    public void Add(T item)
    {
        items.Add(item);
        target.Add(item);
    }

    public void Clear()
    {
        // Removes only this list's items from the target and leaves its other elements in place.
        foreach (var item in items)
        {
            target.Remove(item);
        }

        items.Clear();
    }

    public bool Contains(T item)
    {
        return items.Contains(item);
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    public System.Collections.Generic.IEnumerator<T> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    public int IndexOf(T item)
    {
        return items.IndexOf(item);
    }
    public void Insert(int index, T item)
    {
        // Notes whether the index was at the end before inserting, because Count changes
        // afterwards.
        bool atEnd = index == items.Count;
        items.Insert(index, item);

        if (items.Count == 1)
        {
            target.Add(item);
            return;
        }

        if (atEnd)
        {
            target.Insert(target.Count, item);
            return;
        }

        if (index == 0x00)
        {
            target.Insert(0x00, item);
            return;
        }

        // For a middle insert, the item goes just before the target position of the item that now
        // follows it in items. Inserting X at 1 into items [A,B] with target [A,z,B] gives target
        // [A,z,X,B].
        var next = items[index + 0x01];
        var targetIndex = target.IndexOf(next);

        target.Insert(targetIndex, item);
    }

    public bool Remove(T item)
    {
        bool removed = items.Remove(item);

        if (removed)
        {
            target.Remove(item);
        }

        return removed;
    }

    public void RemoveAt(int index)
    {
        var item = items[index];
        items.RemoveAt(index);
        target.Remove(item);
    }

    public void MoveToLast(T item)
    {
        var targetIndex = target.IndexOf(item);
        // An item missing from the target or already last there changes nothing. Items is
        // reordered only if it holds the item and the item is not already last in it.
        if (targetIndex == -1 || targetIndex == target.Count - 0x01)
            return;

        target.RemoveAt(targetIndex);
        target.Add(item);

        var index = items.IndexOf(item);
        if (index == -1 || index == items.Count - 0x01)
            return;

        items.RemoveAt(index);
        items.Add(item);
    }

    public void MoveAfterNext(T item)
    {
        var targetIndex = target.IndexOf(item);
        if (targetIndex == -1 || targetIndex == target.Count - 0x01)
            return;

        var next = target[targetIndex + 0x01];
        target.RemoveAt(targetIndex);
        target.Insert(targetIndex + 0x01, item);
        // Items changes only when the element stepped over in the target is also in items;
        // otherwise the relative order of items stays the same.
        if (!(next is T nextItem) || items.IndexOf(nextItem) == -1)
            return;

        var index = items.IndexOf(item);
        if (index == -1 || index == items.Count - 0x01)
            return;

        items.RemoveAt(index);
        items.Insert(index + 0x01, item);
    }

    public void MoveToFirst(T item)
    {
        var targetIndex = target.IndexOf(item);
        if (targetIndex <= 0x00)
            return;

        target.RemoveAt(targetIndex);
        target.Insert(0x00, item);

        var index = items.IndexOf(item);
        if (index <= 0x00)
            return;

        items.RemoveAt(index);
        items.Insert(0x00, item);
    }

    public void MoveBeforePrevious(T item)
    {
        var targetIndex = target.IndexOf(item);
        if (targetIndex <= 0x00)
            return;

        var previous = target[targetIndex - 0x01];
        target.RemoveAt(targetIndex);
        target.Insert(targetIndex - 0x01, item);
        if (!(previous is T previousItem) || items.IndexOf(previousItem) == -1)
            return;

        var index = items.IndexOf(item);
        if (index <= 0x00)
            return;

        items.RemoveAt(index);
        items.Insert(index - 0x01, item);
    }

    public void MoveBy(T item, int steps)
    {
        if (steps == 0x00)
            return;

        var targetIndex = target.IndexOf(item);
        if (targetIndex == -1 || (targetIndex == 0x00 && steps < 0x00) || (targetIndex == target.Count - 0x01 && steps > 0))
            return;

        // Steps that reach either end hand off to MoveToFirst or MoveToLast, so oversized steps
        // stop at the end.
        if (targetIndex + steps <= 0x00)
        {
            MoveToFirst(item);
            return;
        }

        if (targetIndex + steps >= target.Count - 0x01)
        {
            MoveToLast(item);
            return;
        }

        target.RemoveAt(targetIndex);
        target.Insert(targetIndex + steps, item);

        var index = items.IndexOf(item);
        if (index == -1)
            return;

        // The new index in items is the number of items members the move stepped over in the
        // target. With target [a,B,c,D,e], items [B,D] and B moved by 2, the target becomes
        // [a,c,D,B,e]. Of c and D only D is in items, so shift is 1 and items becomes [D,B].
        TBase passed;
        int shift = 0x00;
        if (steps > 0x00)
        {
            for (int position = targetIndex; position < targetIndex + steps; ++position)
            {
                passed = target[position];
                if (passed is T passedItem && items.IndexOf(passedItem) != -1)
                    ++shift;
            }
        }
        else
        {
            for (int position = targetIndex; position > targetIndex + steps; --position)
            {
                passed = target[position];
                if (passed is T passedItem && items.IndexOf(passedItem) != -1)
                    --shift;
            }
        }

        items.RemoveAt(index);
        items.Insert(index + shift, item);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return ((System.Collections.IEnumerable)items).GetEnumerator();
    }
}
