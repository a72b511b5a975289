/*
 * Stores ChunkItem values in pages of 0x1000 (4096) entries, kept as ArrayLists in a list, so
 * growth adds a page instead of copying one large array. An index maps to its page by division and
 * to its slot by remainder, and enumeration walks the pages in the same order. Add runs a
 * threshold check before appending: once a handler is registered and the list holds more than 128
 * full pages, the handler is invoked and isChanged is set. Handlers are attached and detached with
 * compare-exchange loops on the shared delegate field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

internal sealed class ChunkedList : IList<ChunkItem>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int count;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<ArrayList> chainedPages = new List<ArrayList>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CapacityReachedHandler dataChanged;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isChanged;

    public void AddCapacityReachedHandler(CapacityReachedHandler value)
    {
        // The compare-exchange loop retries whenever another thread replaced the delegate between
        // the read and the swap, so a concurrent add or remove is not overwritten.
        var oldValue = this.dataChanged;
        CapacityReachedHandler prevValue;
        do
        {
            prevValue = oldValue;
            CapacityReachedHandler newValue = (CapacityReachedHandler)Delegate.Combine(prevValue, value);
            oldValue = Interlocked.CompareExchange(ref this.dataChanged, newValue, prevValue);
        } while (oldValue != prevValue);
    }

    public void RemoveCapacityReachedHandler(CapacityReachedHandler value)
    {
        // Same retry loop as AddCapacityReachedHandler, with Delegate.Remove building the new
        // delegate.
        var oldValue = this.dataChanged;
        CapacityReachedHandler prevValue;
        do
        {
            prevValue = oldValue;
            CapacityReachedHandler newValue = (CapacityReachedHandler)Delegate.Remove(prevValue, value);
            oldValue = Interlocked.CompareExchange(ref this.dataChanged, newValue, prevValue);
        } while (oldValue != prevValue);
    }

    private void OnDataChanged()
    {
        if (this.dataChanged != null)
        {
            // 0x1000 * 128 is 524288, so the test passes once count reaches 524289; because Add
            // calls this before appending, the handler fires on the Add that stores the 524290th
            // item.
            if (!this.isChanged && (this.count - 1) >= (0x1000 * 128))
            {
                this.isChanged = true;
                this.dataChanged();
            }
        }
    }

    public int IndexOf(ChunkItem _item)
    {
        throw new NotImplementedException();
    }

    public void Insert(int index, ChunkItem _item)
    {
        throw new NotImplementedException();
    }

    public void RemoveAt(int index)
    {
        throw new NotImplementedException();
    }

    public ChunkItem this[int index]
    {
        get
        {
            // Example: index 5000 gives page 1 and offset 904. A negative index yields a negative
            // page, but the range check below rejects it before any page is read.
            var pageIndex = index / 0x1000;
            var pageOffset = index % 0x1000;

            if ((index > -1) && (index < this.count))
            {
                return (ChunkItem)this.chainedPages[pageIndex][pageOffset];
            }
            else
            {
                // The getter wraps an ArgumentOutOfRangeException inside InvalidArgumentException,
                // while the setter throws the ArgumentOutOfRangeException directly.
                throw new InvalidArgumentException(StringTable.GetString(-1060707090), new ArgumentOutOfRangeException(StringTable.GetString(-1060707109),
                   index, StringTable.GetString(-1060707281)));
            }
        }
        set
        {
            var pageIndex = index / 0x1000;
            var pageOffset = index % 0x1000;

            if ((index > -1) && (index < this.count))
            {
                this.chainedPages[pageIndex][pageOffset] = value;
            }
            else
            {
                throw new ArgumentOutOfRangeException(StringTable.GetString(-1060707277),
                   index, StringTable.GetString(-1060707281));
            }
        }
    }

    /// <summary>
    /// Returns the index given to the new item. Example: with count 4096 and one page, childIndex
    /// is 1, which equals the page count, so a fresh page is created and the item gets index 4096.
    /// </summary>
    private int AddHelper(ChunkItem value)
    {
        var childIndex = this.count / 0x1000;

        if (childIndex < this.chainedPages.Count)
        {
            this.chainedPages[childIndex].Add(value);
            this.count++;
        }
        else
        {
            // The page is created with capacity 4096 up front, so filling it never makes the
            // ArrayList grow.
            var list = new ArrayList(0x1000);
            list.Add(value);
            this.chainedPages.Add(list);
            this.count++;
        }

        return this.count - 1;
    }

    public void Add(ChunkItem value)
    {
        // The threshold check sees the count before this item is added.
        this.OnDataChanged();
        this.AddHelper(value);
    }

    public void Clear()
    {
        // Each page is emptied before the page list is dropped; isChanged is left as it was.
        foreach (ArrayList child in this.chainedPages)
        {
            child.Clear();
        }

        this.chainedPages.Clear();
        this.count = 0;
    }

    public bool Contains(ChunkItem value)
    {
        throw new NotImplementedException();
    }

    public void CopyTo(ChunkItem[] _array, int _arrayIndex)
    {
        throw new NotImplementedException();
    }

    public int Count
    {
        get
        {
            return this.count;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public bool Remove(ChunkItem value)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Yields items page by page, in the same order as indexes 0 to count - 1.
    /// </summary>
    public IEnumerator<ChunkItem> GetEnumerator()
    {
        for (var pageIndex = 0; pageIndex < this.chainedPages.Count; pageIndex++)
        {
            for (var itemIndex = 0; itemIndex < this.chainedPages[pageIndex].Count; itemIndex++)
            {
                yield return (ChunkItem)this.chainedPages[pageIndex][itemIndex];
            }
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        for (var pageIndex = 0; pageIndex < this.chainedPages.Count; pageIndex++)
        {
            for (var itemIndex = 0; itemIndex < this.chainedPages[pageIndex].Count; itemIndex++)
            {
                yield return this.chainedPages[pageIndex][itemIndex];
            }
        }
    }
}
