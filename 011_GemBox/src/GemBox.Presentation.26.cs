/*
 * Several small internal types share this code. A dictionary wrapper maps culture keys to strings,
 * sending reads to an inner dictionary. It blocks writes when flagged read-only and rejects null
 * values. An outline item list keeps its items as a doubly linked chain: each item's FirstChild
 * points to its predecessor and LastChild to its successor. The list records First, Last and Count
 * entries in a backing PDF dictionary, bumps a version that its struct enumerator checks, and
 * passes count changes up through nested lists. The rest are a cloneable state holder, a font
 * source read from a URI, an integer array value and an integer wavelet filter built from lifting
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Net;
#pragma warning disable CS0436

/// <summary>
/// Wraps an existing dictionary without copying it. Every read goes straight to the inner instance,
/// so changes made to it elsewhere show through. The read-only flag is fixed at construction and
/// decides whether the mutating members throw.
/// </summary>
[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.DictionaryDebugView<CultureKey, string>))]
internal sealed class ReadOnlyDictionaryWrapper : IDictionary<CultureKey, string>, System.Collections.IDictionary
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IDictionary<CultureKey, string> inner;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool readOnly;

    internal ReadOnlyDictionaryWrapper(IDictionary<CultureKey, string> dictionary, bool isReadOnly)
    {
        inner = dictionary;
        readOnly = isReadOnly;
    }

    public bool IsReadOnly => readOnly;

    public int Count => inner.Count;

    public ICollection<CultureKey> Keys => inner.Keys;

    public ICollection<string> Values => inner.Values;

    /// <summary>
    /// Setting throws NotSupportedException when read-only and ArgumentNullException for a null
    /// value, both before the inner dictionary is touched.
    /// </summary>
    public string this[CultureKey key]
    {
        get => inner[key];
        set
        {
            ThrowIfReadOnly();
            inner[key] = CheckValue(value);
        }
    }

    public bool TryGetValue(CultureKey key, out string value) => inner.TryGetValue(key, out value);
    public bool ContainsKey(CultureKey key) => inner.ContainsKey(key);
    public bool Contains(KeyValuePair<CultureKey, string> item) => inner.Contains(item);

    public void Add(CultureKey key, string value)
    {
        ThrowIfReadOnly();
        inner.Add(key, CheckValue(value));
    }

    public void Add(KeyValuePair<CultureKey, string> item) => Add(item.Key, item.Value);
    /// <summary>
    /// Unlike Add and Clear, both Remove overloads do not throw when read-only. They return false
    /// and leave the inner dictionary unchanged.
    /// </summary>
    public bool Remove(CultureKey key) => !IsReadOnly && inner.Remove(key);
    public bool Remove(KeyValuePair<CultureKey, string> item) => !IsReadOnly && inner.Remove(item);

    public void Clear()
    {
        ThrowIfReadOnly();
        inner.Clear();
    }

    public void CopyTo(KeyValuePair<CultureKey, string>[] array, int arrayIndex) => inner.CopyTo(array, arrayIndex);
    public System.Collections.Generic.IEnumerator<KeyValuePair<CultureKey, string>> GetEnumerator() => inner.GetEnumerator();

    private void ThrowIfReadOnly()
    {
        if (IsReadOnly)
            throw new NotSupportedException(@"Dictionary is read-only.");
    }

    /// <summary>
    /// Returns the value unchanged so callers can wrap it inline; a null value throws instead.
    /// </summary>
    private static string CheckValue(string value) => value ?? throw new ArgumentNullException(@"value");
    object System.Collections.ICollection.SyncRoot => null;

    bool System.Collections.ICollection.IsSynchronized => false;

    /// <summary>
    /// A read-only wrapper reports a fixed size, since Add and Clear throw and Remove only returns
    /// false.
    /// </summary>
    bool System.Collections.IDictionary.IsFixedSize => IsReadOnly;

    System.Collections.ICollection System.Collections.IDictionary.Keys => ((System.Collections.IDictionary)inner).Keys;

    System.Collections.ICollection System.Collections.IDictionary.Values => ((System.Collections.IDictionary)inner).Values;

    object System.Collections.IDictionary.this[object key]
    {
        // A key of any other type yields null instead of an exception. The setter casts both key
        // and value, so wrong types throw InvalidCastException, and the cast value then goes
        // through the same read-only and null checks.
        get => key is CultureKey cultureKey ? this[cultureKey] : null;
        set => this[(CultureKey)key] = (string)value;
    }

    /// <summary>
    /// Keys of another type are reported as absent rather than throwing.
    /// </summary>
    bool System.Collections.IDictionary.Contains(object key) => key is CultureKey cultureKey && ContainsKey(cultureKey);
    void System.Collections.IDictionary.Add(object key, object value) => Add((CultureKey)key, (string)value);
    void System.Collections.IDictionary.Remove(object key) => Remove((CultureKey)key);
    void System.Collections.ICollection.CopyTo(System.Array array, int index) => ((System.Collections.IDictionary)inner).CopyTo(array, index);
    System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator() => ((System.Collections.IDictionary)inner).GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ((System.Collections.IEnumerable)inner).GetEnumerator();
}

// Provides operations on a linked collection of outline items.
[System.Runtime.InteropServices.ComVisible(false)]
internal sealed partial class PdfItemList : EnumerableView<OutlineItem>
{
    /// <summary>
    /// Supplies the backing dictionary (its Profile) that holds the First, Last and Count entries.
    /// RemoveCore and RemoveAll clear that Profile when a top-level list becomes empty.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly NodeFactory nodeFactory;
    /// <summary>
    /// Number of items, filled lazily by walking the chain in CountItems; null means not yet
    /// counted. Link operations adjust it by one only once it holds a value, and RemoveAll resets
    /// it to zero.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int? cachedCount;
    /// <summary>
    /// Incremented by every link, unlink and clear. NodeEnumerator compares it to detect changes
    /// made during iteration.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int version;

    /// <summary>
    /// Registers the new list with PdfObjectHelper against the factory's dictionary. The
    /// dictionary-based constructor below builds its factory from the dictionary and does not
    /// register.
    /// </summary>
    internal PdfItemList(NodeFactory factory) : base(null)
    {
        nodeFactory = factory;
        PdfObjectHelper.Register(this, nodeFactory.Profile);
    }

    internal PdfItemList(PdfDictionary dictionary) : base(null)
    {
        nodeFactory = ColorSourceProvider.FromDictionary(dictionary);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName FirstKey = new VersionedName(@"First", PdfObjectType.Dictionary, 376, PdfVersion.PDF_1_0, ReferenceFlags.Indirect, null);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName LastKey = new VersionedName(@"Last", PdfObjectType.Dictionary, 376, PdfVersion.PDF_1_0, ReferenceFlags.Indirect, null);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName CountKey = new VersionedName(@"Count", PdfObjectType.Number, 376, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    internal override NodeFactory GetWrapper() => nodeFactory;

    internal override ObjectSource Source => nodeFactory.Profile;

    internal override PdfDictionary GetDictionary() => nodeFactory.Profile;

    /// <summary>
    /// The outline item whose dictionary holds this list, or null for a top-level list. AdjustCount
    /// uses it to reach the list one level up.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal OutlineItem ArrayObject => Source?.Owner as OutlineItem;

    bool IsNested() => Source?.Owner is OutlineItem;

    internal override PdfObjectType2 GetOutlines() => PdfObjectHelper.GetObjectType((ObjectBase)this, false, PdfObjectType2.Outlines);

    internal override void SetOutlines(PdfObjectType2 value) => PdfObjectHelper.SetObjectType((ObjectBase)this, value, false, PdfObjectType2.Outlines);

    /// <summary>
    /// Walks from First along LastChild links once and keeps the result. Example: a chain A→B→C
    /// caches 3, and later calls return 3 without walking; each mutation then adjusts the cached
    /// value.
    /// </summary>
    int CountItems()
    {
        if (!cachedCount.HasValue)
        {
            cachedCount = 0;

            for (OutlineItem item = First; item != null; item = item.LastChild)
                cachedCount++;
        }

        return cachedCount.Value;
    }

    // Gets the first item.
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public OutlineItem First
    {
        get => Source?.Get<OutlineItem>(FirstKey);
        // Stores the item's node under the First key, or removes the entry for null. Callers set
        // it only after the sibling links are in place.
        private set => SetEntry(FirstKey, value != null ? value.GetNode() : null);
    }

    // Gets the last item.
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public OutlineItem Last
    {
        get => Source?.Get<OutlineItem>(LastKey);
        private set => SetEntry(LastKey, value != null ? value.GetNode() : null);
    }

    internal void SetCountValue(int count)
    {
        // Zero removes the Count entry rather than writing 0. A negative number is stored as is,
        // and AdjustCount reads it as a closed item.
        SetEntry(CountKey, count != 0 ? PdfInteger.Create(count) : null);
    }

    /// <summary>
    /// Items are reached through the First/Last entries and sibling links, not held as native array
    /// values, so single-value conversion is not supported.
    /// </summary>
    private protected override OutlineItem ConvertFromNative(PdfValue value)
    {
        throw new NotSupportedException();
    }
    private protected override PdfValue ConvertToNative(OutlineItem item)
    {
        throw new NotSupportedException();
    }

    private protected override int GetItemCount() => CountItems();

    private protected override int GetVersion() => version;

    // Returns the item at the passed zero-based index.
    private protected override OutlineItem GetItemAt(int index)
    {
        // Valid indexes run from 0 to Count-1. The item is then found by walking the chain, so
        // each lookup costs time proportional to the index.
        if ((index < 0) || (index >= CountItems()))
            throw new ArgumentOutOfRangeException(@"index", (object)index, RangeFormatter.Format((object)0, (object)(CountItems() - 1)));

        int n = 0;

        for (OutlineItem item = First; item != null; item = item.LastChild)
        {
            if (n == index)
                return item;

            n++;
        }

        return null;
    }

    // Replaces the item at the given index with a new item.
    private protected override void SetItemAt(int index, OutlineItem item)
    {
        if (index < 0 || index >= CountItems())
            throw new ArgumentOutOfRangeException(@"index", (object)index, RangeFormatter.Format((object)0, (object)(CountItems() - 1)));

        // Removing first shifts later items down, and inserting at the same index puts the new
        // item back in that slot. When index named the last item of a longer list, Count has
        // dropped to index, so InsertItemAt appends.
        RemoveItemAt(index);
        InsertItemAt(index, item);
    }

    // Inserts the given item at the end of the collection.
    private protected override void AddLastItem(OutlineItem item)
    {
        EnsureDetached(item, nameof(item));
        AppendCore(item);
    }

    // Inserts the given item at the specified index in the collection.
    private protected override void InsertItemAt(int index, OutlineItem item)
    {
        // Unlike lookups, index may equal Count, which appends. Example with three items: 0
        // prepends, 3 appends, and 2 links after the item at index 1.
        if (index < 0 || index > CountItems())
            throw new ArgumentOutOfRangeException(@"index", (object)index, RangeFormatter.Format((object)0, (object)CountItems()));

        EnsureDetached(item, nameof(item));

        if (index == 0)
            PrependCore(item);
        else
        {
            if (index == Count)
                AppendCore(item);
            else
                InsertAfterCore(GetItemAt(index - 1), item);
        }
    }

    // Removes the item at the given index from the collection.
    private protected override void RemoveItemAt(int index)
    {
        RemoveCore(GetItemAt(index));
    }

    // Removes all items from the collection.
    private protected override void ClearItems()
    {
        RemoveAll();
    }

    // Gets the zero-based index of the specified item.
    private protected override int IndexOfItem(OutlineItem item)
    {
        // Items whose Parent is another list or null are rejected without walking the chain.
        if (((object)item?.Parent) != this)
            return -1;

        int i = 0;
        OutlineItem current = First;

        while (current != null)
        {
            if ((object)current == (object)item)
                return i;

            current = current.LastChild;
            i++;
        }

        return -1;
    }

    // Determines whether a specified item is in the collection.
    private protected override bool ContainsItem(OutlineItem item)
    {
        // Membership is decided by the Parent back-reference alone, so no walk is needed.
        return ((object)item?.Parent) == this;
    }

    // Returns an enumerator that iterates through the items in the collection.
    private protected override System.Collections.Generic.IEnumerator<OutlineItem> GetItemEnumerator() => GetNodeEnumerator();

    // Removes the specified item from the collection.
    private protected override bool RemoveItem(OutlineItem item)
    {
        if (((object)item?.Parent) != this)
            return false;

        RemoveCore(item);
        return true;
    }

    // Copies the collection's items to an existing single-dimension array, starting at the specified zero-based index.
    private protected override void CopyItemsTo(OutlineItem[] array, int arrayIndex)
    {
        // The validation call runs before any element is written. Items are then copied in chain
        // order, starting at arrayIndex.
        ListWrapperBase.ValidateCopyArguments(array, arrayIndex, Count);

        int i = 0;

        using (var e = GetNodeEnumerator())
        {
            while (e.MoveNext())
            {
                OutlineItem item = e.Current;
                array[arrayIndex + i] = item;
                i++;
            }
        }
    }

    public NodeEnumerator GetNodeEnumerator() => new(this);

    // Creates an item and inserts it after the specified item.
    public OutlineItem InsertAfter(OutlineItem item, string title)
    {
        // The new item is created and titled before InsertAfter checks that item belongs to this
        // list. If that check throws, the new item is never attached.
        var newItem = OutlineItem.CreateItem();
        newItem.SetTitle(title ?? throw new ArgumentNullException(nameof(title)));
        InsertAfter(item, newItem);
        return newItem;
    }
    // Inserts an item after the specified item.
    public void InsertAfter(OutlineItem item, OutlineItem newItem)
    {
        EnsureInCollection(item);
        EnsureDetached(newItem, nameof(newItem));
        InsertAfterCore(item, newItem);
    }

    /// <summary>
    /// LinkAfter leaves Last alone, so Last moves here only when the new item went after the
    /// current tail.
    /// </summary>
    void InsertAfterCore(OutlineItem item, OutlineItem newItem)
    {
        LinkAfter(item, newItem);

        if (object.ReferenceEquals(item, Last))
            Last = newItem;
    }
    // Creates an item and inserts it before the specified item.
    public OutlineItem InsertBefore(OutlineItem item, string title)
    {
        // The title is checked twice: this guard runs first, and the null-coalescing throw below
        // repeats the check.
        Guard2.NotNull(title, StringTable.GetString(-1060681007));
        var newItem = OutlineItem.CreateItem();
        newItem.SetTitle(title ?? throw new ArgumentNullException(nameof(title)));
        InsertBefore(item, newItem);
        return newItem;
    }

    // Inserts an item before the specified item.
    public void InsertBefore(OutlineItem item, OutlineItem newItem)
    {
        EnsureInCollection(item);
        EnsureDetached(newItem, nameof(newItem));
        InsertBeforeCore(item, newItem);
    }

    /// <summary>
    /// Mirror of InsertAfterCore: LinkBefore leaves First alone, so First moves only when inserting
    /// before the current head.
    /// </summary>
    void InsertBeforeCore(OutlineItem item, OutlineItem newItem)
    {
        LinkBefore(item, newItem);

        if (object.ReferenceEquals(item, First))
            First = newItem;
    }

    // Creates an item and adds it to the beginning of the collection.
    public OutlineItem AddFirst(string title)
    {
        var item = OutlineItem.CreateItem();
        item.SetTitle(title ?? throw new ArgumentNullException(nameof(title)));
        AddFirst(item);
        return item;
    }

    // Adds the specified item to the beginning of the collection.
    public void AddFirst(OutlineItem item)
    {
        EnsureDetached(item, nameof(item));
        PrependCore(item);
    }

    /// <summary>
    /// Copies source items in order, from source.First up to source.Last, to the front of this
    /// list. The first copy is prepended and each later copy is linked after the previous one, so
    /// the block keeps its source order ahead of existing items.
    /// </summary>
    internal void PrependRange(PdfItemList source, AttachMode mode)
    {
        var current = source.First;
        var end = source.Last;
        OutlineItem previous = null;

        while (current != null)
        {
            if (previous == null)
            {
                previous = current.CopyItem(mode);
                PrependCore(previous);
            }
            else
            {
                var copy = current.CopyItem(mode);
                LinkAfter(previous, copy);
                previous = copy;
            }

            if (object.ReferenceEquals(current, end))
                break;

            current = current.LastChild;
        }

        // LinkAfter never moves Last. If the list was empty, the first copy became both First and
        // Last and they still coincide, so Last moves to the final copy. Otherwise the old tail
        // stays last.
        if (previous != null && object.ReferenceEquals(Last, First))
            this.Last = previous;
    }

    // Adds the specified item to the beginning of the collection.
    void PrependCore(OutlineItem item)
    {
        // An empty list has no anchor to link before, so the item becomes both First and Last.
        if (First == null)
        {
            LinkFirstItem(item);
            return;
        }

        LinkBefore(First, item);
        First = item;
    }
    // Creates an item and adds it to the end of the collection.
    public OutlineItem AddLast(string title)
    {
        var item = OutlineItem.CreateItem();
        item.SetTitle(title ?? throw new ArgumentNullException(nameof(title)));
        AddLast(item);
        return item;
    }
    // Adds the specified item to the end of the collection.
    public void AddLast(OutlineItem item)
    {
        EnsureDetached(item, nameof(item));
        AppendCore(item);
    }

    /// <summary>
    /// Each copy goes through AppendCore, which moves Last every time, so no fixup is needed after
    /// the loop. The walk stops at source.Last.
    /// </summary>
    internal void AppendRange(PdfItemList source, AttachMode mode)
    {
        var current = source.First;
        var end = source.Last;

        while (current != null)
        {
            AppendCore(current.CopyItem(mode));

            if (object.ReferenceEquals(current, end))
                break;

            current = current.LastChild;
        }
    }

    // Adds the specified item to the end of the collection.
    void AppendCore(OutlineItem item)
    {
        if (Last == null)
        {
            LinkFirstItem(item);
            return;
        }

        LinkAfter(Last, item);
        Last = item;
    }
    // Removes the first item in the collection.
    public void RemoveFirst()
    {
        // An empty list throws instead of doing nothing; RemoveLast does the same.
        if (First == null)
            throw new InvalidOperationException(MessageFormatter2.CollectionEmpty(nameof(PdfItemList)));

        RemoveCore(First);
    }
    // Removes the last item in the collection.
    public void RemoveLast()
    {
        if (Last == null)
            throw new InvalidOperationException(MessageFormatter2.CollectionEmpty(nameof(PdfItemList)));

        RemoveCore(Last);
    }

    /// <summary>
    /// Splices newItem between item and its successor. newItem's FirstChild points to item and its
    /// LastChild to item's old successor, and that successor's back link is redirected to newItem.
    /// Attaching, count updates and the version bump follow, while moving First and Last is left to
    /// the caller.
    /// </summary>
    void LinkAfter(OutlineItem item, OutlineItem newItem)
    {
        newItem.FirstChild = item;
        newItem.LastChild = item.LastChild;

        if (item.LastChild != null)
            item.LastChild.FirstChild = newItem;

        item.LastChild = newItem;
        Attach(newItem);
        AddToTotal(newItem);
        UpdateCachedCount(1);
        version++;
    }

    /// <summary>
    /// Mirror of LinkAfter on the predecessor side. Example: for chain A→C, LinkBefore(C, B) sets
    /// B.LastChild = C, B.FirstChild = A, A.LastChild = B and C.FirstChild = B, giving A→B→C.
    /// </summary>
    void LinkBefore(OutlineItem item, OutlineItem newItem)
    {
        newItem.LastChild = item;
        newItem.FirstChild = item.FirstChild;

        if (item.FirstChild != null)
            item.FirstChild.LastChild = newItem;

        item.FirstChild = newItem;
        Attach(newItem);
        AddToTotal(newItem);
        UpdateCachedCount(1);
        version++;
    }

    // Adds the specified item to an empty collection.
    void LinkFirstItem(OutlineItem item)
    {
        First = Last = item;
        Attach(item);
        AddToTotal(item);
        UpdateCachedCount(1);
        version++;
    }
    // Removes the specified item from the collection.
    void RemoveCore(OutlineItem item)
    {
        // An item with no neighbors is the only one, so the list empties. Otherwise its neighbors
        // are joined around it, and First or Last move to its successor or predecessor. All of
        // this reads the item's links, so it must happen before Detach clears them.
        if (item.LastChild == null && item.FirstChild == null)
            First = Last = null;
        else
        {
            if (item.LastChild != null)
                item.LastChild.FirstChild = item.FirstChild;

            if (item.FirstChild != null)
                item.FirstChild.LastChild = item.LastChild;

            if (object.ReferenceEquals(First, item))
                First = item.LastChild;

            if (object.ReferenceEquals(Last, item))
                Last = item.FirstChild;
        }

        Detach(item);
        SubtractFromTotal(item);
        UpdateCachedCount(-1);
        version++;

        // A top-level list that becomes empty drops its backing dictionary by clearing the
        // factory's Profile; a nested list keeps it.
        if (CountItems() == 0 && !IsNested())
            nodeFactory.Profile = null;
    }
    // Removes all items from the collection.
    void RemoveAll()
    {
        // The successor is read before Detach clears the item's links, otherwise the walk would
        // stop after the first item. Each removed item's total is subtracted, so parent counts
        // stay in step.
        for (OutlineItem item = First; item != null;)
        {
            var current = item;
            item = item.LastChild;
            Detach(current);
            SubtractFromTotal(current);
        }

        First = Last = null;
        // The cached count is set directly instead of being adjusted per item, and version rises
        // once for the whole clear.
        cachedCount = 0;
        version++;

        if (!IsNested())
            nodeFactory.Profile = null;
    }

    /// <summary>
    /// Throws through Guard2 for null, and InvalidOperationException when the item's Parent is not
    /// this list.
    /// </summary>
    void EnsureInCollection(OutlineItem item)
    {
        Guard2.NotNull(item, nameof(item));

        if (((object)item.Parent) != this)
            throw new InvalidOperationException(MessageFormatter2.ItemNotInCollection(nameof(OutlineItem), nameof(PdfItemList)));
    }
    /// <summary>
    /// Any item with a Parent, whether this list or another, is rejected, so an item is never
    /// linked into two chains at once.
    /// </summary>
    static void EnsureDetached(OutlineItem item, string paramName)
    {
        if (item == null)
            throw new ArgumentNullException(paramName);

        if (item.Parent != null)
            throw new InvalidOperationException(MessageFormatter2.ItemInOtherCollection(nameof(OutlineItem), nameof(PdfItemList)));
    }

    // Sets the collection of the specified item.
    void Attach(OutlineItem item)
    {
        item.Parent = this;
    }
    // Releases the collection of the specified item and detaches its siblings.
    void Detach(OutlineItem item)
    {
        // Clearing Parent lets the item pass EnsureDetached again. Clearing both sibling links
        // stops it pointing into this chain.
        item.Parent = null;
        item.FirstChild = null;
        item.LastChild = null;
    }

    // Recalculates the total count after adding an item.
    void AddToTotal(OutlineItem item)
    {
        // Counts the item itself plus its open descendants; a negative child count (closed item)
        // adds nothing. Example: children Count 4 gives +5, and Count -4 gives +1.
        int count = item.Children().GetCountValue();
        AdjustCount(1 + (count > 0 ? count : 0));
    }

    // Recalculates the total count after removing an item.
    void SubtractFromTotal(OutlineItem item)
    {
        int count = item.Children().GetCountValue();
        AdjustCount(-1 - (count > 0 ? count : 0));
    }

    internal void AdjustCount(int delta)
    {
        // For a nested list, the stored count's sign marks open (zero or more) or closed
        // (negative), and the sign is kept while the magnitude grows by delta. Example: Count -3
        // with delta 2 becomes -5 and stops here. Count 3 becomes 5, and the same delta moves on
        // to the list holding the owning item. A top-level list just adds delta.
        if (IsNested())
        {
            bool isOpen = GetCountValue() >= 0;
            SetCountValue(GetCountValue() + (delta * (isOpen ? 1 : -1)));

            // The change is passed up to the owning item's list only while the stored count was
            // not negative before the change (the item is open).
            if (isOpen)
                ArrayObject?.Parent?.AdjustCount(delta);
        }
        else
            SetCountValue(GetCountValue() + delta);
    }

    // Updates the cached item count.
    void UpdateCachedCount(int delta)
    {
        // Without a cached value there is nothing to adjust; the next CountItems call walks the
        // chain.
        if (cachedCount.HasValue)
            cachedCount = cachedCount.Value + delta;
    }

    /// <summary>
    /// Only checks that the First entry's name is present, without reading its value.
    /// </summary>
    internal static bool HasFirstEntry(PdfDictionary dictionary)
    {
        return dictionary.ContainsKey(FirstKey.GetName());
    }

    // Provides an enumerator that iterates through the collection.
    public struct NodeEnumerator : System.Collections.Generic.IEnumerator<OutlineItem>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PdfItemList list;
        /// <summary>
        /// The item MoveNext will return next, read from the successor link so advancing needs no
        /// index lookups.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private OutlineItem next;
        /// <summary>
        /// The list's version when the enumerator was created. MoveNext and Reset throw once the
        /// list's version differs.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int version;
        /// <summary>
        /// 0 before the first MoveNext, counts up per item, and is set to Count + 1 at the end. The
        /// non-generic Current treats these two values as invalid states.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int position;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private OutlineItem current;

        /// <summary>
        /// Captures First and the version now, so any later change to the list is caught at the
        /// next MoveNext. As a struct, each copy of the enumerator advances independently.
        /// </summary>
        internal NodeEnumerator(PdfItemList list)
        {
            this.list = list;
            next = list.First;
            version = list.GetVersion();
            position = 0;
            current = null;
        }

        public OutlineItem Current => current;

        public bool MoveNext()
        {
            if (version != list.GetVersion())
                throw new InvalidOperationException(@"Collection has changed.");

            // At the end, current still holds the last item returned, so the generic Current keeps
            // returning it while the non-generic one throws.
            if (next == null)
            {
                position = list.Count + 1;
                return false;
            }

            position++;
            current = next;
            next = next.LastChild;
            return true;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Throws before the first MoveNext and after the end, using position; the generic Current
        /// does no such check.
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            get
            {
                if (position == 0 || position == list.Count + 1)
                    throw new InvalidOperationException(@"Operation cannot happen.");

                return Current;
            }
        }

        /// <summary>
        /// Reset also refuses a changed list rather than restarting on the new chain.
        /// </summary>
        void System.Collections.IEnumerator.Reset()
        {
            if (version != list.GetVersion())
                throw new InvalidOperationException(@"Collection has changed.");

            current = null;
            next = list.First;
            position = 0;
        }
    }
}

internal sealed class CloneableState : CloneableBase2
{
    public CloneableState() { }

    /// <summary>
    /// MemberwiseClone copies fields shallowly, so the data object would be shared. When it
    /// implements ICloneable the clone gets its own copy; otherwise both still refer to the same
    /// object.
    /// </summary>
    public CloneableState Clone()
    {
        var clone = (CloneableState)MemberwiseClone();
        var cloneable = GetData() as System.ICloneable;
        if (cloneable != null)
            clone.SetData(cloneable.Clone());
        return clone;
    }
}

internal sealed class UriStreamSource : FontSource
{
    // Holds source from which the stream was obtained.
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Uri uri;

    internal UriStreamSource(System.Uri uri)
    {
        this.uri = uri;
    }

    internal override System.Uri GetUri() => uri;

    internal override string GetUriString() => UriHelper2.GetPath(uri);

    /// <summary>
    /// Returns the same earliest DateTime on every call rather than any time reported by the
    /// server.
    /// </summary>
    internal override System.DateTime GetLastModified() => System.DateTime.MinValue.ToUniversalTime();

    /// <summary>
    /// Each call issues a new web request and returns the response body stream, which the caller
    /// must dispose. Request failures surface as exceptions from GetResponse.
    /// </summary>
    internal override System.IO.Stream OpenStream() => WebRequest.Create(uri).GetResponse().GetResponseStream();
}

internal sealed class IntArrayValue : LayoutMetrics
{
    public int[] values;

    public IntArrayValue() { }

    public override int GetKind() => 3;

    public override object GetValue() => values;

    /// <summary>
    /// The cast accepts null and throws InvalidCastException for anything that is not an int array.
    /// The array is stored by reference, as is the one given to SetIntArray.
    /// </summary>
    public override void SetValue(object value) => values = (int[])value;

    public int[] GetIntArray() => values;

    public void SetIntArray(int[] value) => values = value;
}

// 1d int dwt
internal sealed class ReversibleWaveletFilter : WaveletFilterBase
{
    public ReversibleWaveletFilter() { }

    public override int GetLeftSupport() => 2;
    public override int GetRightSupport() => 2;
    public override int GetLeftOverlap() => 1;
    public override int GetRightOverlap() => 1;
    public override int GetLowPassOffset() => 1;
    public override int GetHighPassOffset() => 1;
    public override int GetLowPassSupport() => 2;
    public override int GetHighPassSupport() => 2;
    public override int GetOutputType() => Phase.Start;

    public override bool TransposeLowBandHighBand() => true;

    /// <summary>
    /// Rebuilds one interleaved signal of n = width1 + width2 samples from two bands, using integer
    /// lifting. Even outputs are src1 samples minus a rounded quarter of the neighboring src2 pair.
    /// Each odd output is its src2 sample plus half the sum of the even outputs on either side.
    /// Outputs are spaced dst_step apart, so each pass writes every other slot.
    /// </summary>
    public override void Analyze(int[] src1, int src_ofs1, int src_step1, int width1, int[] src2, int src_ofs2, int src_step2, int width2, int[] dst, int dst_ofs, int dst_step)
    {
        int i, i1, i2, i3;
        int n = width1 + width2;
        int i4 = 2 * dst_step;
        i2 = src_ofs1; i1 = src_ofs2; i = dst_ofs;
        // At the left edge the missing neighbor is mirrored, since (x + 1) >> 1 equals (2x + 2) >>
        // 2. A single-sample signal is copied unchanged.
        if (n > 1)
            dst[i] = src1[i2] - ((src2[i1] + 1) >> 1);
        else
            dst[i] = src1[i2];
        i2 += src_step1; i1 += src_step2; i += i4;

        i3 = 2;
        for (; i3 < n - 1; i3 += 2)
        {
            dst[i] = (src1[i2]) - ((src2[i1 - src_step2] + src2[i1] + 2) >> 2);
            i2 += src_step1; i1 += src_step2; i += i4;
        }
        // With an odd n the last even output has no right src2 neighbor, so the left one is
        // doubled in its place.
        if ((n % 2) == 1 && n > 2)
            dst[i] = src1[i2] - ((2 * src2[i1 - src_step2] + 2) >> 2);
        i1 = src_ofs2; i = dst_ofs + dst_step;

        // The odd pass reads even outputs already written, so the two passes must run in this
        // order. Example: src1 = {10, 12} and src2 = {2, 4} give dst[0] = 10 - 1 = 9 and dst[2] =
        // 12 - ((2 + 4 + 2) >> 2) = 10. Then dst[1] = 2 + ((9 + 10) >> 1) = 11 and dst[3] = 4 + 10
        // = 14, giving {9, 11, 10, 14}.
        i3 = 1;
        for (; i3 < n - 1; i3 += 2)
        {
            dst[i] = (src2[i1] + ((dst[i - dst_step] + dst[i + dst_step]) >> 1));
            i1 += src_step2; i += i4;
        }
        // With an even n the last output is odd and has no right neighbor, so it adds the left
        // even output in full, as if averaging it with a mirrored copy.
        if ((n % 2) == 0 && n > 1)
            dst[i] = (src2[i1]) + dst[i - dst_step];
    }

    /// <summary>
    /// The same lifting with the band parities swapped: lo samples fill odd positions and hi
    /// samples fill even positions, matching TransposeLowBandHighBand. The odd outputs are computed
    /// first, from lo and the surrounding hi pair. The even outputs then add half the sum of their
    /// odd neighbors to hi.
    /// </summary>
    public override void InterleaveHorizontally(int[] lo, int lo_ofs, int lo_step, int lo_w, int[] hi, int hi_ofs, int hi_step, int hi_w, int[] bi, int bi_ofs, int bi_step)
    {
        int i, i1, i2, i3;
        int n = lo_w + hi_w;
        int i4 = 2 * bi_step;
        i2 = lo_ofs; i1 = hi_ofs; i = bi_ofs + bi_step;

        i3 = 1;
        for (; i3 < n - 1; i3 += 2)
        {
            bi[i] = lo[i2] - ((hi[i1] + hi[i1 + hi_step] + 2) >> 2);
            i2 += lo_step; i1 += hi_step; i += i4;
        }
        // For even n the last odd slot lacks a right hi neighbor, so the left one is doubled.
        if (n > 1 && (n % 2) == 0)
            bi[i] = lo[i2] - ((2 * hi[i1] + 2) >> 2);

        i1 = hi_ofs; i = bi_ofs;
        // The first even output has only a right odd neighbor, which is added in full. With a
        // single sample, half of that hi value is stored.
        if (n > 1)
            bi[i] = hi[i1] + bi[i + bi_step];
        else
            bi[i] = hi[i1] >> 1;
        i1 += hi_step; i += i4;

        i3 = 2;
        for (; i3 < n - 1; i3 += 2)
        {
            bi[i] = (hi[i1] + ((bi[i - bi_step] + bi[i + bi_step]) >> 1));
            i1 += hi_step; i += i4;
        }
        // For odd n the last even output has only its left odd neighbor, added in full.
        if ((n % 2) == 1 && n > 1)
            bi[i] = hi[i1] + (bi[i - bi_step]);
    }

    /// <summary>
    /// Even levels need at least 2 rows and 1 column, odd levels at least 2 rows and 2 columns.
    /// Example: a 2-row, 1-column block passes at level 0 and fails at level 1.
    /// </summary>
    public override bool CanApplyAt(int rows, int columns, int level) => level % 2 == 0 ? rows >= 2 && columns >= 1 : rows >= 2 && columns >= 2;

    public override string ToString() => @"DWT REV 5x3 i 1d";
}
