/*
 * Keeps the live objects of an object table keyed by ContentToken, binding each one to a
 * LayoutInfo2 entry that serves as its parent. The indexer loads objects lazily. It checks the
 * dictionary, then asks FindEntry whether the key is usable in the DocumentHandle, and creates and
 * inserts an object on demand. Insert, Remove, Move and Clear keep the dictionary and each
 * object's parent link in step, and notify the PdfDictionary observer when one is set. Normalize
 * loads every value once, picking up objects created during loading through the pending list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PdfDocument : IEnumerable<IndirectObject>
{
    private readonly Dictionary<ContentToken, IndirectObject> entries = new Dictionary<ContentToken, IndirectObject>();
    /// <summary>
    /// Non-null only while Normalize runs. The indexer appends newly created objects here so the
    /// loading loop reaches them.
    /// </summary>
    private List<IndirectObject> pending;
    private DocumentHandle index;
    private PdfDictionary observer;
    private bool initialized;

    internal PdfDocument(DocumentHandle index, PdfDictionary observer,
        bool initialized)
    {
        this.Index = index;
        this.Observer = observer;
        this.SetInitialized(initialized);
    }

    /// <summary>
    /// Leaves Observer null and the document uninitialized.
    /// </summary>
    internal PdfDocument(DocumentHandle index)
    {
        this.Index = index;
    }

    public DocumentHandle Index
    {
        get { return this.index; }
        private set { this.index = value; }
    }

    public PdfDictionary Observer
    {
        get { return this.observer; }
        private set { this.observer = value; }
    }

    internal bool IsInitialized()
    {
        return this.initialized;
    }

    private void SetInitialized(bool value)
    {
        this.initialized = value;
    }

    public int Count
    {
        get { return this.entries.Count; }
    }

    internal IndirectObject this[ContentToken key]
    {
        // Returns null only when FindEntry yields no entry. Suppose the entry's own key differs
        // from the requested one and is already mapped. In that case, the existing object is
        // returned. Otherwise a fresh object is inserted under the entry's key.
        get
        {
            IndirectObject item;
            if (this.entries.TryGetValue(key, out item)) return item;
            LayoutInfo2 entry = this.FindEntry(key);
            var isNew = true;
            if (entry != null)
            {
                if (entry.afkd() == key || !this.entries.TryGetValue(entry.afkd(), out item))
                {
                    this.Insert(item = new IndirectObject(), entry);
                }
                else
                {
                    isNew = false;
                }
            }
            else
            {
                return null;
            }

            // Only newly created objects are queued, and only while Normalize holds a pending
            // list.
            if (isNew) this.pending?.Add(item);
            return item;
        }
    }

    internal void SetIndex(DocumentHandle value)
    {
        this.Index = value;
    }

    internal void SetObserver(PdfDictionary value)
    {
        this.Observer = value;
        // Existing objects are replayed to the new observer, so value must be non-null whenever
        // the document holds any object.
        foreach (var item in this) this.Observer.cpto(item);
    }

    private LayoutInfo2 FindEntry(ContentToken key)
    {
        // When comv is true, the handle's table is consulted and Free entries count as missing.
        // When it is false, every key gets a fresh entry, so the indexer never returns null.
        if (this.Index.comv())
        {
            var entry = this.Index.conl(key.bhts());
            return entry == null || entry.afkf() != EntryKind2.Free ? entry : null;
        }

        return new LayoutInfo2(key);
    }

    internal IndirectObject AddElement(Operand value)
    {
        // The object is only passed to the observer and is not stored in this table, so Observer
        // must be set first.
        var item = IndirectObject.Create(value);
        this.Observer.cpto(item);
        return item;
    }

    internal void Insert(IndirectObject item, int number)
    {
        this.Insert(item, new LayoutInfo2(new ContentToken(number, 0)));
    }

    internal void Insert(IndirectObject item, LayoutInfo2 entry)
    {
        // Dictionary.Add throws if the entry's key is already present.
        this.entries.Add(entry.afkd(), item);
        PdfDocument.Attach(item, entry);
        this.Observer?.cpto(item);
    }

    internal DrawCommand Extend(IndirectObject item, long length)
    {
        item.ClearCachedLength();
        return item.Parent.afkl(this.Index, length);
    }

    internal DrawCommand Extend(IndirectObject item, int offset, int length)
    {
        item.ClearCachedLength();
        return item.Parent.afkm(this.Index, offset, length);
    }

    internal ElementScope ExtendScope(IndirectObject item, long length)
    {
        this.Extend(item, length);
        return new ElementScope(item.Parent);
    }

    internal void Move(IndirectObject source, IndirectObject target)
    {
        // The entry is captured first because Remove clears source's parent. afko is then called
        // on it, and target is inserted with that entry into target's own document.
        var entry = source.Parent;
        this.Remove(source);
        entry.afko();
        target.Document.Insert(target, entry);
    }

    internal bool Remove(IndirectObject item)
    {
        if (item.HasNoParent())
            return false;
        // The key comes from the parent entry, so it is read before Detach clears the parent.
        this.entries.Remove(item.GetParentDataOrEmpty());
        PdfDocument.Detach(item);
        return true;
    }

    /// <summary>
    /// Runs lazily, so nothing is removed until the result is enumerated. Each key is read before
    /// its object is detached.
    /// </summary>
    internal IEnumerable<ContentToken> Remove(IEnumerable<IndirectObject> items)
    {
        foreach (var item in items)
        {
            var key = item.GetParentDataOrEmpty();
            this.Remove(item);
            yield return key;
        }
    }

    internal void Clear()
    {
        // Every object is detached before the dictionary is emptied, because clearing first would
        // leave nothing to enumerate.
        foreach (var item in this)
            PdfDocument.Detach(item);
        this.entries.Clear();
    }

    internal Operand Resolve(Operand value, bool load)
    {
        if (value.__n22d6eb77fbb02c8fa3851cfc())
            return value;
        if (value.IsIndirect())
            return this[((IndirectObject)value).GetParentDataOrEmpty()];
        // Any other value is cast to DataSource2 and, when load is set, first passed through cptx.
        // cpuh then receives a function that resolves an item through the indexer by its key.
        var source = (DataSource2)value;
        if (load)
            source.cptx();
        return source.cpuh(item => this[item.GetParentDataOrEmpty()]);
    }

    internal int Prune()
    {
        var count = 0;
        // A snapshot is enumerated because Remove changes the dictionary. Objects whose parent
        // reports afke are looked up again. If no usable entry exists, they are removed and
        // counted. Otherwise the parent receives the found entry through afkp.
        foreach (var item in this.ToArray())
        {
            if (!item.Parent.afke()) continue;
            var entry = this.FindEntry(item.GetParentDataOrEmpty());
            if (entry == null)
            {
                this.Remove(item);
                ++count;
            }
            else
            {
                item.Parent.afkp(entry);
            }
        }

        return count;
    }

    internal void Normalize()
    {
        if (this.IsInitialized())
            return;
        this.pending = new List<IndirectObject>();
        foreach (var item in this)
            if (!item.HasValue())
                this.pending.Add(item);
        var start = 0;
        int length;
        // Loading can create objects through the indexer, which appends them to pending, so each
        // pass loads only the new tail. With 3 pending and one load adding 2, the first pass loads
        // indices 0 to 2 and the second loads 3 to 4. Then start equals the count and the loop
        // stops.
        while ((length = this.pending.Count) - start > 0)
        {
            int index;
            for (index = start;
                 index < length;
                 ++index)
                this.pending[index].EnsureValueLoaded();
            start = length;
        }

        this.pending = null;
        this.SetInitialized(true);
    }

    private static void Attach(IndirectObject item, LayoutInfo2 entry)
    {
        item.SetParent(entry);
    }

    private static void Detach(IndirectObject item)
    {
        item.SetParent(null);
    }

    public IEnumerator<IndirectObject> GetEnumerator()
    {
        // The dictionary's value enumerator is a struct, so this cast boxes it.
        return (IEnumerator<IndirectObject>)this.entries.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    internal readonly struct ElementScope : IDisposable
    {
        private readonly LayoutInfo2 entry;

        public ElementScope(LayoutInfo2 entry)
        {
            this.entry = entry;
        }

        public void Dispose()
        {
            this.entry.afkn();
        }
    }
}
