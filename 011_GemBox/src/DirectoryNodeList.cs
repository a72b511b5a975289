/*
 * Exposes the children of one outline item as a list, kept as a singly linked chain: the parent's
 * RawFirstChild, then each child's RawNextSibling. Every lookup walks that chain through
 * ListEnumerator. The count is cached, with -1 meaning not yet counted. A version counter goes up
 * on every link change, and an enumerator throws once the version it captured no longer matches.
 * Items can only be appended at the end, and AddFromPath builds child items from a directory tree,
 * adding each file to the page list under a key made from the file name and the item id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed class DirectoryNodeList : EnumerableView<OutlineItem3>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly OutlineItem3 parent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int version;

    /// <summary>
    /// -1 means the count is unknown and must be found by walking the chain. Removals only adjust
    /// it when it is already known.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int count = -1;

    internal DirectoryNodeList(OutlineItem3 parent) : base(null)
    {
        this.parent = parent;
    }

    internal override ObjectSource Source
    {
        get
        {
            return null;
        }
    }

    internal override PdfArray GetSource()
    {
        throw new NotSupportedException();
    }

    internal override NodeFactory GetNodeFactory()
    {
        throw new NotSupportedException();
    }

    internal override IGeometryHolder GetFallbackSource()
    {
        throw new NotSupportedException();
    }

    internal override bool GetIsReadOnly()
    {
        return false;
    }

    private protected override bool GetIsFixedSize()
    {
        return false;
    }

    private protected override bool GetIsSynchronized()
    {
        return false;
    }

    private protected override object GetSyncRoot()
    {
        return null;
    }

    private protected override int GetSourceCount()
    {
        // Reports the version counter, not an element count.
        return this.version;
    }

    private protected override int GetCountCore()
    {
        return this.GetCount();
    }

    private int GetCount()
    {
        if (this.count == -1)
        {
            // Walking to the end leaves the index equal to the number of children. For two
            // children, MoveNext sets the index to 0 and then 1, and the failing third call sets
            // it to 2.
            var enumerator = this.GetNodeEnumerator();
            while (enumerator.MoveNext())
            {
            }

            this.count = enumerator.GetIndex();
        }

        return this.count;
    }

    private void SetCount(int value)
    {
        this.count = value;
    }

    public OutlineItem3 AddChild(string title)
    {
        // As in every public mutating path here, RemoveFromDocument runs on the parent before the
        // chain is changed.
        this.parent.RemoveFromDocument();
        var item = OutlineItem3.CreateTitled(this.parent.GetDocumentInfo().GetRootItem().NextId(), title);
        // Appends at the current end, which InsertAt links after the present last child.
        this.InsertAt(this.GetCount(), item);
        return item;
    }

    public OutlineItem3 AddFromPath(string path, bool recursive)
    {
        // Null and empty paths are both rejected, before any change is made.
        if (string.IsNullOrEmpty(path))
            throw new ArgumentNullException(StringTable.GetString(-1061139837), StringTable.GetString(-1060905054));

        this.parent.RemoveFromDocument();

        var directory = new DirectoryInfo(path);
        if (!directory.Exists)
            throw new ArgumentException(RangeFormatter.Format(StringTable.GetString(-1061139818), new object[] { path }), StringTable.GetString(-1061139659));

        var entries = this.parent.GetDictionary().GetPageList();
        var root = this.parent.GetDocumentInfo().GetRootItem();

        // The recursive branch goes breadth-first. Each dequeued directory becomes an item under
        // the item queued with it, and its subdirectories are queued under that new item.
        if (recursive)
        {
            OutlineItem3 first = null;
            var pending = new Queue<KeyValuePair<OutlineItem3, DirectoryInfo>>();
            pending.Enqueue(new KeyValuePair<OutlineItem3, DirectoryInfo>(this.parent, directory));

            while (pending.Count > 0)
            {
                var pair = pending.Dequeue();
                var item = pair.Key.GetActions().AddDirectory(root.NextId(), pair.Value, entries);
                if (first == null)
                    first = item;

                foreach (var subdirectory in pair.Value.GetDirectories())
                    pending.Enqueue(new KeyValuePair<OutlineItem3, DirectoryInfo>(item, subdirectory));
            }

            // Returns the item created for the top directory, since the first dequeued pair is
            // always the starting one.
            return first;
        }

        // Without recursion, only the given directory's own files are added, and its
        // subdirectories are ignored.
        return this.AddDirectory(root.NextId(), directory, entries);
    }

    private OutlineItem3 AddDirectory(int id, DirectoryInfo directory, EntryCollection entries)
    {
        var item = OutlineItem3.CreateTitled(id, directory.Name);
        this.InsertAt(this.GetCount(), item);
        item.SetCreatedDate(new DateTimeOffset(directory.CreationTime));
        item.SetModifiedDate(new DateTimeOffset(directory.LastWriteTime));

        foreach (var file in directory.GetFiles())
            entries.Add(EntryCollection.CreateKey(file.Name, id), FileSpecification.FromFileInfo(file));

        return item;
    }

    private protected override OutlineItem3 Wrap(PdfValue value)
    {
        throw new NotSupportedException();
    }

    private protected override PdfValue Unwrap(OutlineItem3 item)
    {
        throw new NotSupportedException();
    }

    private protected override OutlineItem3 GetItemCore(int index)
    {
        // Valid indices are 0 to Count - 1. Finding an item walks the chain from the start, so
        // indexed access costs linear time.
        if (index < 0 || index >= this.GetCount())
            throw new ArgumentOutOfRangeException(StringTable.GetString(-1061139704), index, RangeFormatter.FormatRange(0, this.GetCount() - 1));

        var enumerator = this.GetNodeEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.GetIndex() == index)
                return enumerator.Current;
        }

        return null;
    }

    private protected override void SetItemCore(int index, OutlineItem3 item)
    {
        throw new NotSupportedException(StringTable.GetString(-1061102210));
    }

    private protected override void InsertCore(int index, OutlineItem3 item)
    {
        Guard2.NotNull(item, StringTable.GetString(-1060848248));

        // Only appending is supported: any index other than the current count is rejected, so
        // items cannot be inserted in the middle.
        if (index != this.GetCount())
            throw new NotSupportedException(StringTable.GetString(-1061102210));

        this.parent.RemoveFromDocument();

        // An item already placed in a document root cannot be added again.
        if (item.IsInDocumentRoot())
            throw new ArgumentException(RangeFormatter.Format(StringTable.GetString(-1061139709), new object[] { item.GetTitle() }), StringTable.GetString(-1061139617));

        this.InsertAt(index, item);
    }

    private void InsertAt(int index, OutlineItem3 item)
    {
        if (index == 0)
        {
            this.InsertFirst(item);
            return;
        }

        // For a nonzero index, the predecessor at index - 1 is found by walking the chain, and the
        // item is linked after it.
        this.InsertAfter(item, this.GetItemCore(index - 1));
    }

    private protected override void RemoveAtCore(int index)
    {
        if (index < 0 || index >= this.GetCount())
            throw new ArgumentOutOfRangeException(StringTable.GetString(-1061139630), index, RangeFormatter.FormatRange(0, this.GetCount() - 1));

        this.parent.RemoveFromDocument();
        // Destinations are pruned on the item while it is still linked, before it is detached from
        // the chain.
        this.GetItemCore(index).PruneDestinations(true);

        if (index == 0)
        {
            this.RemoveFirst();
            return;
        }

        this.RemoveAfter(this.GetItemCore(index - 1));
    }

    private protected override bool RemoveCore(OutlineItem3 item)
    {
        Guard2.NotNull(item, StringTable.GetString(-1060848248));

        // Membership is decided by parent identity alone. An item that belongs to another parent
        // returns false and nothing changes.
        if (item.RawParent != this.parent)
            return false;

        this.parent.RemoveFromDocument();
        item.PruneDestinations(true);

        // The head of the chain has no predecessor, so it needs its own unlink. Any other child is
        // unlinked through its previous sibling.
        if (this.parent.RawFirstChild == item)
            this.RemoveFirst();
        else
            this.RemoveAfter(item.GetPreviousSibling());

        return true;
    }

    private protected override void ClearCore()
    {
        // An empty list returns early, so an empty Clear neither touches the parent nor bumps the
        // version.
        if (this.GetCount() == 0)
            return;

        this.parent.RemoveFromDocument();
        this.parent.PruneDestinations(false);

        OutlineItem3 next;
        for (var item = this.parent.RawFirstChild; item != null; item = next)
        {
            // The next link is saved before it is cleared, so the walk can go on after each child
            // is detached.
            next = item.RawNextSibling;
            item.RawNextSibling = null;
            item.RawParent = null;
        }

        this.parent.RawFirstChild = null;
        this.SetCount(0);
        this.version++;
    }

    private protected override int IndexOfCore(OutlineItem3 item)
    {
        // The cheap parent check first lets items that are not children skip the walk.
        if (!this.ContainsCore(item))
            return -1;

        var enumerator = new ListEnumerator(this);
        while (enumerator.MoveNext())
        {
            if (enumerator.Current == item)
                return enumerator.GetIndex();
        }

        return -1;
    }

    private protected override bool ContainsCore(OutlineItem3 item)
    {
        Guard2.NotNull(item, StringTable.GetString(-1060848248));
        return item.RawParent == this.parent;
    }

    private protected override void CopyToCore(OutlineItem3[] array, int arrayIndex)
    {
        ListWrapperBase.ValidateCopyArguments(array, arrayIndex, this.GetCount());

        var enumerator = new ListEnumerator(this);
        // Each child goes to arrayIndex plus its position in the chain, so the copy keeps the
        // chain order.
        while (enumerator.MoveNext())
            array[arrayIndex + enumerator.GetIndex()] = enumerator.Current;
    }

    public ListEnumerator GetNodeEnumerator()
    {
        return new ListEnumerator(this);
    }

    private protected override IEnumerator<OutlineItem3> GetEnumeratorCore()
    {
        return this.GetNodeEnumerator();
    }

    private void InsertFirst(OutlineItem3 item)
    {
        var oldFirst = this.parent.RawFirstChild;
        this.parent.RawFirstChild = item;
        item.RawNextSibling = oldFirst;
        item.RawParent = this.parent;
        // By the time items are linked, the callers have already read the count, so GetCount
        // returns the cached value here.
        this.SetCount(this.GetCount() + 1);
        this.version++;
    }

    private void InsertAfter(OutlineItem3 item, OutlineItem3 previous)
    {
        var next = previous.RawNextSibling;
        previous.RawNextSibling = item;
        item.RawNextSibling = next;
        item.RawParent = this.parent;
        this.SetCount(this.GetCount() + 1);
        this.version++;
    }

    private void RemoveFirst()
    {
        var first = this.parent.RawFirstChild;
        this.parent.RawFirstChild = first.RawNextSibling;
        first.RawNextSibling = null;
        first.RawParent = null;
        if (this.count != -1)
            this.SetCount(this.count - 1);
        this.version++;
    }

    private void RemoveAfter(OutlineItem3 previous)
    {
        var removed = previous.RawNextSibling;
        previous.RawNextSibling = removed.RawNextSibling;
        removed.RawNextSibling = null;
        removed.RawParent = null;
        if (this.count != -1)
            this.SetCount(this.count - 1);
        this.version++;
    }

    /// <summary>
    /// A struct enumerator over the chain. It captures the list's version when created, and
    /// MoveNext and Reset throw once the list has changed since then.
    /// </summary>
    public struct ListEnumerator : IEnumerator<OutlineItem3>, IEnumerator, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly DirectoryNodeList list;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int version;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OutlineItem3 current;

        internal ListEnumerator(DirectoryNodeList list)
        {
            this.list = list;
            this.version = list.version;
            this.index = -1;
            this.current = null;
        }

        internal int GetIndex()
        {
            return this.index;
        }

        public OutlineItem3 Current
        {
            get
            {
                return this.current;
            }
        }

        public bool MoveNext()
        {
            if (this.version != this.list.version)
                throw new InvalidOperationException(StringTable.GetString(-1060961888));

            // A null current means either the walk has not started (index is -1) or it has passed
            // the end, and the walk never restarts after the end.
            if (this.current == null)
            {
                if (this.index != -1)
                    return false;

                this.current = this.list.parent.RawFirstChild;
            }
            else
            {
                this.current = this.current.RawNextSibling;
            }

            // The index also goes up on the final failing call, which is how GetCount reads the
            // total.
            this.index++;
            return this.current != null;
        }

        public void Dispose()
        {
        }

        object IEnumerator.Current
        {
            get
            {
                // The non-generic Current throws before the first MoveNext and after the end, but
                // the generic Current just returns null in those cases.
                if (this.index == -1 || this.index == this.list.Count)
                    throw new InvalidOperationException(StringTable.GetString(-1060961796));

                return this.Current;
            }
        }

        void IEnumerator.Reset()
        {
            if (this.version != this.list.version)
                throw new InvalidOperationException(StringTable.GetString(-1060961888));

            this.index = -1;
            this.current = null;
        }
    }
}
