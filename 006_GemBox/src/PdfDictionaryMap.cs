/*
 * Presents a nested PDF dictionary, stored in a parent dictionary under one inheritable key, as a
 * collection of name and value pairs. The nested dictionary is read lazily and cached, created
 * only when something is added, and dropped from the parent together with the cache as soon as a
 * removal empties it. Reads go through GetDictionary and writes through GetOrCreateDictionary, so
 * reads never create storage. Positional access walks the dictionary's pair enumerator, and
 * operations with no dictionary meaning, such as setting at an index or converting single
 * operands, throw NotSupportedException.
 */
using System;
using System.Collections.Generic;


internal sealed partial class PdfDictionaryMap : EntryCollectionBase<System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue>>
{
    internal PdfDictionaryMap(PdfDictionary backingDictionary)
        : base(null!)
    {

        parentDictionary = backingDictionary;
    }

    static PdfDictionaryMap()
    {
        // Descriptor of the parent entry that holds the nested dictionary, built once for the
        // type.
        entryKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864924534), PdfObjectType2.Dictionary, 111, PdfVersion.PDF_1_7, PdfRequirement.Optional, null);
    }

    PdfDictionary? GetDictionary()
    {
        // Only the first call, or the first after ResetDictionary, reads the parent; later calls
        // return the cached result.
        if (!cachedDictionary.HasValue())
        {
            // Read through the inheritable lookup, so the dictionary may come from an ancestor of
            // the parent.
            PdfDictionary dictionary = (PdfDictionary)(object)parentDictionary.GetInheritableValue(entryKey);
            // A Type entry is stripped from the found dictionary while its lock is held, so it is
            // not listed among the pairs; AddEntry and the indexer refuse to add it back.
            if (dictionary != null && dictionary.ContainsKey(PdfDictionary.TypeKey.GetName()))
            {
                using var dictIterator = dictionary.EnterLock();
                dictionary.Remove(PdfDictionary.TypeKey.GetName());
            }

            cachedDictionary = (CachedResult<PdfDictionary>)dictionary;
        }
       
        return cachedDictionary.GetValue();
    }

    PdfDictionary GetOrCreateDictionary()
    {
        // The result can still be null despite the operator, which the check below handles.
        PdfDictionary dictionary = GetDictionary()!;
        if (dictionary == null)
        {
            // A new dictionary is cached and stored in the parent as an indirect object, so later
            // reads find this same instance.
            dictionary = PdfDictionary.Create(1);
            cachedDictionary = (CachedResult<PdfDictionary>)dictionary;
            parentDictionary.SetInheritableValue(entryKey, IndirectObject.Create((Operand)dictionary));
        }
        return dictionary;
    }

    /// <summary>
    /// Clears the cache and removes the parent entry, so the next read looks up the parent again
    /// instead of returning the dropped dictionary.
    /// </summary>
    void ResetDictionary()
    {
        cachedDictionary = default;
        parentDictionary.Remove(entryKey.GetName());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfDictionary? GetStorage() => GetDictionary();

    internal override DataSource2 Source => GetDictionary()!;

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfArray? GetStreamView()
    {
        throw new NotSupportedException();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ElementNode? GetNameTable()
    {
        throw new NotSupportedException();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override ListAdapterBase? GetListAdapter()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// With no nested dictionary the map reads as writable, since writes create one.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsReadOnly() => GetDictionary()?.IsReadOnly ?? false;

    [System.Runtime.CompilerServices.SpecialName]
    private protected override bool IsReadOnlyCollection() => GetDictionary()?.IsReadOnly ?? false;

    [System.Runtime.CompilerServices.SpecialName]
    private protected override bool IsSynchronized() => ((System.Collections.ICollection)GetDictionary())?.IsSynchronized ?? false;

    [System.Runtime.CompilerServices.SpecialName]
    private protected override object? SyncRoot() => ((System.Collections.ICollection)GetDictionary())?.SyncRoot;

    /// <summary>
    /// Both counts are 0 when no nested dictionary exists.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private protected override int GetCount() => GetDictionary()?.GetEntryCount() ?? 0;

    [System.Runtime.CompilerServices.SpecialName]
    private protected override int GetCountSafe() => CountEntries();

    int CountEntries() => GetDictionary()?.Count ?? 0;

    public void AddEntry(Utf8Sequence id, PdfValue element)
    {
        // The Type key is reserved; adding it throws ArgumentException.
        if (PdfDictionary.TypeKey.GetName().Equals(id))
            throw new ArgumentException(ResourceStrings.GetString(-1864739089));

        // The first add creates the nested dictionary and registers it in the parent.
        GetOrCreateDictionary().Add(id, element.ToOperand());
    }

    [System.Runtime.CompilerServices.IndexerName("Entry")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public PdfValue this[Utf8Sequence id] 
    {
        get
        {
            PdfDictionary dictionary = GetDictionary()!;
            // A missing dictionary or key yields the default PdfValue instead of throwing.
            if (dictionary is null || !dictionary.TryGetValue(id, out Operand obj))
                return default;

            return PdfValue.FromOperand(obj);
        }
        set
        {
            if (PdfDictionary.TypeKey.GetName().Equals(id))
                throw new ArgumentException(ResourceStrings.GetString(-1864739089));

            // Setting overwrites any existing value for the key and creates the nested dictionary
            // if needed.
            GetOrCreateDictionary()[id] = value.ToOperand();
        }
    }

    public bool TryGetEntry(Utf8Sequence id, out PdfValue element)
    {
        PdfDictionary dictionary = GetDictionary()!;
        if (!(dictionary is null) && dictionary.TryGetValue(id, out Operand obj))
        {
            element = PdfValue.FromOperand(obj);
            return true;
        }

        element = default;
        return false;
    }

    public bool ContainsEntry(Utf8Sequence id)
    {
        return GetDictionary()?.ContainsKey(id) ?? false;
    }

    public bool RemoveEntry(Utf8Sequence id)
    {
        var backingDictionary = GetDictionary();
        // Removing the last entry drops the whole nested dictionary from the parent: with one
        // entry left, a successful remove brings Count to 0 and ResetDictionary runs.
        if (backingDictionary != null && backingDictionary.Remove(id))
        {
            if (backingDictionary.Count == 0)
                ResetDictionary();

            return true;
        }

        return false;
    }

    private protected override System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue> FromNative(Operand value)
    {
        throw new NotSupportedException();
    }

    private protected override Operand ToNative(System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue> item)
    {
        throw new NotSupportedException();
    }

    private protected override System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue> GetEntryAt(int index)
    {
        // Valid indexes run from 0 to Count - 1; with three entries, index 3 throws with the range
        // 0..2 in the message.
        if (index < 0 || index >= CountEntries())
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864739572), index, StringFormatter.FormatRange(0, CountEntries() - 1));

        // Walks pairs in enumeration order, so index 2 returns the third pair and each positional
        // read costs time in proportion to the index.
        int position = 0;
        PdfDictionary.PairEnumerator dictIterator = GetDictionary()!.GetPairEnumerator();
        while (dictIterator.MoveNext())
        {
            if (position == index)
            {
                ObjectReference current = dictIterator.Current;
                return new System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue>(current.GetIdentifier(), PdfValue.FromOperand(current.GetOwner()));
            }
            ++position;
        }

        // Reached only if the enumerator yields fewer pairs than CountEntries reported.
        return default;
    }

    private protected override void SetEntryAt(int index, System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue> item)
    {
        throw new NotSupportedException(ResourceStrings.GetString(-1864713992));
    }

    private protected override void AddItem(System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue> item)
    {
        // Creates the nested dictionary on the first add.
        GetOrCreateDictionary().Add(item.Key, item.Value.ToOperand());
    }

    private protected override void InsertItem(int index, System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue> item)
    {
        // Insertion is accepted only at the end, index equal to Count, and then acts as an append.
        if (index != CountEntries())
            throw new NotSupportedException(ResourceStrings.GetString(-1864713992));

        this.AddItem(item);
    }

    private protected override void RemoveAt(int index)
    {
        // GetEntryAt validates the index first, so an out-of-range index throws before anything is
        // removed.
        var element = this.GetEntryAt(index);
        var dictionary = GetDictionary();
        dictionary!.Remove(element.Key);

        if (dictionary.Count == 0)
            ResetDictionary();
    }

    private protected override bool RemoveItem(System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue> item)
    {
        var dictionary = GetDictionary();
        // Key and value must both match; a key present with another value is left in place and
        // false is returned.
        if (dictionary != null && dictionary.TryGetValue(item.Key, out Operand head) && PdfValue.FromOperand(head) == item.Value)
        {
            dictionary.Remove(item.Key);

            if (dictionary.Count == 0)
                ResetDictionary();

            return true;
        }

        return false;
    }

    private protected override void ClearItems()
    {
        // Clearing removes the nested dictionary from the parent altogether instead of emptying
        // it.
        ResetDictionary();
    }

    private protected override int IndexOfItem(System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue> item)
    {
        // Returns -1 at once when the count is 0, so the enumeration below only runs when a
        // dictionary exists.
        if (CountEntries() == 0)
            return -1;

        int position = 0;
        PdfDictionary.PairEnumerator dictIterator = GetDictionary()!.GetPairEnumerator();
        while (dictIterator.MoveNext())
        {
            var current = dictIterator.Current;
            // Positions count in enumeration order, the same order GetEntryAt uses, so the
            // returned index reads the same pair back.
            if (current.GetIdentifier().Equals(item.Key) && PdfValue.FromOperand(current.GetOwner()) == item.Value)
                return position;

            ++position;
        }

        return -1;
    }

    private protected override bool ContainsItem(System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue> item)
    {
        return this.IndexOfItem(item) >= 0;
    }

    private protected override void CopyItemsTo(System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue>[] array, int arrayIndex)
    {
        // Checks the array and its room for CountEntries items, then copies pairs in enumeration
        // order starting at arrayIndex.
        ArrayGuard.ValidateCopyTo(array, arrayIndex, CountEntries());
        using var enumerator = this.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var item = enumerator.Current;
            array[arrayIndex++] = item;
        }
    }

    /// <summary>
    /// Enumerates items from the current collection.
    /// </summary>
    public PdfDictionaryMap.PdfDictionaryEnumerator GetEnumerator()
    {
        // A missing dictionary gives an enumerator over the empty instance, so enumeration yields
        // nothing rather than failing.
        return new PdfDictionaryMap.PdfDictionaryEnumerator(GetDictionary());
    }

    private protected override System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<Utf8Sequence, PdfValue>> GetEnumeratorCore() => GetEnumerator();


    public partial struct PdfDictionaryEnumerator : IEnumerator<KeyValuePair<Utf8Sequence, PdfValue>>
    {
        internal PdfDictionaryEnumerator(PdfDictionary? container)
        {
            pairs = (container ?? PdfDictionary.EmptyInstance).GetPairEnumerator();
        }


        public KeyValuePair<Utf8Sequence, PdfValue> Current
        {
            get
            {
                // Each read builds a new pair from the underlying enumerator's current reference.
                var dictIterator = this.pairs.Current!;
                return new KeyValuePair<Utf8Sequence, PdfValue>(dictIterator.GetIdentifier(), PdfValue.FromOperand(dictIterator.GetOwner()));
            }
        }


        public bool MoveNext() => pairs.MoveNext();

        /// <summary>
        /// Nothing to release; Dispose exists for the interface and for using statements.
        /// </summary>
        public void Dispose() { }


        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        object System.Collections.IEnumerator.Current => this.Current;

        /// <summary>
        /// Reset is forwarded through the non-generic interface of the underlying pair enumerator.
        /// </summary>
        void System.Collections.IEnumerator.Reset() => ((System.Collections.IEnumerator)this.pairs).Reset();
    }
}
