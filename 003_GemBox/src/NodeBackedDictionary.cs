/*
 * Exposes a sorted key/value map stored in a tree of PDF dictionaries reached through the owner's
 * root node. Leaves hold a flat array of alternating keys and values, read through
 * NodeCache<T0>.bawh. Inner nodes hold kids arrays, and each child carries a two-element limits
 * array. Lookups descend with FindChild and then binary-search the leaf with FindKeyIndex, without
 * changing the tree. Every write first calls GetFlatEntries, which merges all leaves into one
 * array on the root and drops the kids. Writes increment version, and the count is cached once
 * computed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal abstract partial class NodeBackedDictionary<T0, T1> : CollectionBase<KeyValuePair<T0, T1>> where T0 : ValueNodeBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEditable owner;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int version;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int cachedCount = -1;

    private protected abstract T1 CreateFromSource(Value2 source);
    private protected abstract Value2 GetSource(T1 value);

    private protected NodeBackedDictionary(IEditable owner) : base(null) {
        this.owner = owner;
    }

    internal sealed override ObjectCollectionBase Source {
        get {
            return owner.__nb4b082ff8199f92e98f18009();
        }
    }

    internal override PdfDictionary2 __nb4b082ff8199f92e98f18009() {
        return owner.__nb4b082ff8199f92e98f18009();
    }

    internal sealed override PdfArray2 __n8e811e7002d836ddc2c8012d() {
        throw new NotSupportedException();
    }

    internal sealed override IEditable __nac170b33578d47544421e8f3() {
        throw new NotSupportedException();
    }

    internal sealed override IValueReference __n985c761a4a15f3f809fd486d() {
        throw new NotSupportedException();
    }

    internal sealed override bool __n206f40d67fe28be11264ec45() {
        return false;
    }

    private protected sealed override bool __n8d73a5ccbf82731041715750() {
        return false;
    }

    private protected sealed override bool __nd2fd77150c43f30929557856() {
        return false;
    }

    private protected sealed override object __nfdf754fdbff57d2a44da94fd() {
        return null;
    }

    private protected sealed override int __nf9cb244a79eb6c273330cf1f() {
        return version;
    }

    internal int GetVersion() {
        return version;
    }

    private protected sealed override int __n5790be9ce5035a8c8a9eb445() {
        return GetCount();
    }

    /// <summary>
    /// The first call walks every entry with NodeEnumerator. Later calls return the cached value
    /// until SetCount replaces it.
    /// </summary>
    private int GetCount() {
        if (cachedCount == -1) {
            int count = 0;
            using (NodeEnumerator enumerator = GetNodeEnumerator()) {
                while (enumerator.MoveNext()) {
                    count++;
                }
            }
            cachedCount = count;
        }
        return cachedCount;
    }

    private void SetCount(int count) {
        cachedCount = count;
    }

    public T1 this[T0 key] {
        // A missing key yields default(T1) instead of throwing, while the setter overwrites an
        // existing key.
        get {
            T1 value;
            if (!TryGetValue(key, out value)) {
                return default(T1);
            }
            return value;
        }
        [param: System.Diagnostics.CodeAnalysis.DisallowNull]
        set {
            SetValue(key, value, true);
        }
    }

    /// <summary>
    /// Uses the tree descent only, so checking for a key never flattens the stored structure.
    /// </summary>
    public bool ContainsKey(T0 key) {
        ArgumentGuard.ThrowIfNull(key, StringTable.GetLabel(-535549582));
        PdfArray2 entries = FindLeafEntries(key);
        int index;
        return entries != null && FindKeyIndex(entries, key, out index);
    }

    public bool TryGetValue(T0 key, out T1 value) {
        ArgumentGuard.ThrowIfNull(key, StringTable.GetLabel(-535549582));
        PdfArray2 entries = FindLeafEntries(key);
        int index;
        if (entries != null && FindKeyIndex(entries, key, out index)) {
            // Each value sits right after its key at index + 1. ToDirect resolves it before
            // CreateFromSource wraps it.
            value = CreateFromSource(entries[index + 1].ToDirect());
            return true;
        }
        value = default(T1);
        return false;
    }

    private protected sealed override KeyValuePair<T0, T1> __n2147f7bc2de3abe686c50668(Value2 source) {
        throw new NotSupportedException();
    }

    private protected sealed override Value2 __n7e16c1fb66f447b8d6bb69b0(KeyValuePair<T0, T1> item) {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Converts a value into what the entries array stores. Scalars, and items for which
    /// __n48cece9e9655ce121a6ed65d is true, are stored as they are. A dictionary is first replaced
    /// by its arae() result. The item is then stored through its existing detv reference, or
    /// through a new indirect object if detv is null. A null source becomes the PDF null value.
    /// </summary>
    private Value2 ToStoredValue(T1 value) {
        Value2 stored = GetSource(value);
        if (stored != null) {
            if (stored.IsScalar() || stored.__n48cece9e9655ce121a6ed65d()) {
                return stored;
            }
            ICollectionItem item = (ICollectionItem)stored;
            if (item.__nb6b28190c684244392e9b075() == PdfObjectType.Dictionary) {
                item = ((PdfDictionary2)item).arae();
            }
            stored = item.detv ?? PdfIndirectObject.Create((Value2)item);
        } else {
            stored = Value2.GetNull();
        }
        return stored;
    }

    private protected sealed override KeyValuePair<T0, T1> __ne071ac979366b27ae0ad0875(int index) {
        // Positional access walks the enumerator up to index, so its cost grows with the index.
        if (index < 0 || index >= GetCount()) {
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535543311), index, FormatHelper.FormatRange(0, GetCount() - 1));
        }
        int position = 0;
        using (NodeEnumerator enumerator = GetNodeEnumerator()) {
            while (enumerator.MoveNext()) {
                if (position == index) {
                    return enumerator.Current;
                }
                position++;
            }
        }
        return default(KeyValuePair<T0, T1>);
    }

    private protected sealed override void __nac6a247e992e01809251a4a9(int index, KeyValuePair<T0, T1> item) {
        throw new NotSupportedException(StringTable.GetLabel(-535439109));
    }

    public void Add(T0 key, T1 value) {
        SetValue(key, value, false);
    }

    private protected override void __na7e49c66c11935f63d8fd7aa(KeyValuePair<T0, T1> item) {
        SetValue(item.Key, item.Value, false);
    }

    private protected sealed override void __nd40e4fcc228d866157ff6ff3(int index, KeyValuePair<T0, T1> item) {
        // Inserting is allowed only at position Count. Even then, the pair is placed in key order,
        // not necessarily at the end.
        if (index != GetCount()) {
            throw new NotSupportedException(StringTable.GetLabel(-535439109));
        }
        SetValue(item.Key, item.Value, false);
    }

    /// <summary>
    /// Validate runs before GetFlatEntries, so a rejected value leaves the tree unmerged. On a
    /// miss, FindKeyIndex returns the insertion point, and the key and then the value are inserted
    /// there, keeping pairs adjacent and sorted. Example: entries [a, va, c, vc] plus key b gives
    /// index 2 and [a, va, b, vb, c, vc]. A duplicate key with overwrite false throws
    /// ArgumentException.
    /// </summary>
    private void SetValue(T0 key, T1 value, bool overwrite) {
        ArgumentGuard.ThrowIfNull(key, StringTable.GetLabel(-535549582));
        Validate(value);
        PdfArray2 entries = GetFlatEntries();
        Value2 stored = ToStoredValue(value);
        int index;
        if (FindKeyIndex(entries, key, out index)) {
            if (overwrite) {
                entries[index + 1] = stored;
            } else {
                throw new ArgumentException(FormatHelper.FormatCount(key), StringTable.GetLabel(-535543316));
            }
        } else {
            entries.Insert(index, (Value2)key);
            entries.Insert(index + 1, stored);
            // Only an already cached count is adjusted. A count of -1 stays uncounted until the
            // next GetCount.
            if (cachedCount >= 0) {
                SetCount(GetCount() + 1);
            }
        }
        version++;
    }

    /// <summary>
    /// Null values are rejected here, and derived types may add further checks.
    /// </summary>
    private protected virtual void Validate(T1 value) {
        if (value == null) {
            throw new ArgumentNullException(StringTable.GetLabel(-535543321));
        }
    }

    private protected sealed override void __nbf475a89f027f6ec18593ec9(int index) {
        // GetCount runs before flattening, so the range check sees the count of the unmerged tree.
        if (index < 0 || index >= GetCount()) {
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535543534), index, FormatHelper.FormatRange(0, GetCount() - 1));
        }
        PdfArray2 entries = GetFlatEntries();
        // Pair n starts at entry 2n. Removing at that index twice drops the key and then the
        // value, which has shifted into its place. Example: index 1 removes entries 2 and 3.
        index *= 2;
        entries.RemoveAt(index);
        entries.RemoveAt(index);
        SetCount(GetCount() - 1);
        version++;
        if (GetCount() == 0) {
            // When the last pair goes, the root itself is detached through the owner.
            owner.__n90e4f126fa40c44bb2d03f8f(null);
        }
    }

    public bool Remove(T0 key) {
        T1 value;
        // RemoveKey decrements the count whether or not it finds the key, so the key's presence is
        // confirmed here first.
        if (TryGetValue(key, out value)) {
            RemoveKey(key);
            return true;
        }
        return false;
    }

    private protected sealed override bool __n6881a73b4f29b9849530c63d(KeyValuePair<T0, T1> item) {
        T1 value;
        // The pair is removed only when the stored value equals item.Value under the default
        // equality comparer.
        if (TryGetValue(item.Key, out value) && EqualityComparer<T1>.Default.Equals(item.Value, value)) {
            RemoveKey(item.Key);
            return true;
        }
        return false;
    }

    private void RemoveKey(T0 key) {
        // Entries are flattened first, so the index found refers to the merged array.
        PdfArray2 entries = GetFlatEntries();
        int index;
        if (FindKeyIndex(entries, key, out index)) {
            entries.RemoveAt(index);
            entries.RemoveAt(index);
        }
        SetCount(GetCount() - 1);
        version++;
        if (GetCount() == 0) {
            owner.__n90e4f126fa40c44bb2d03f8f(null);
        }
    }

    /// <summary>
    /// Detaches the whole tree through the owner rather than removing entries one by one.
    /// </summary>
    private protected sealed override void __ne827d694cafa644b92a8572c() {
        owner.__n90e4f126fa40c44bb2d03f8f(null);
        SetCount(0);
        version++;
    }

    /// <summary>
    /// Linear scan that compares keys with the NodeCache comparer and values with the default
    /// equality comparer. Returns -1 when no pair matches both.
    /// </summary>
    private protected sealed override int __n2f7f0da41496ceb8f9cb6533(KeyValuePair<T0, T1> item) {
        if (item.Key == null) {
            throw new ArgumentNullException(StringTable.GetLabel(-535543539));
        }
        IComparer<T0> keyComparer = NodeCache<T0>.bawe;
        EqualityComparer<T1> valueComparer = EqualityComparer<T1>.Default;
        int index = 0;
        using (NodeEnumerator enumerator = GetNodeEnumerator()) {
            while (enumerator.MoveNext()) {
                KeyValuePair<T0, T1> current = enumerator.Current;
                if (keyComparer.Compare(item.Key, current.Key) == 0 && valueComparer.Equals(item.Value, current.Value)) {
                    return index;
                }
                index++;
            }
        }
        return -1;
    }

    private protected sealed override bool __n2721dc2333e47df3768a6813(KeyValuePair<T0, T1> item) {
        T1 value;
        return TryGetValue(item.Key, out value) && EqualityComparer<T1>.Default.Equals(item.Value, value);
    }

    private protected sealed override void __n6645548e4278d50d8e9092f1(KeyValuePair<T0, T1>[] array, int arrayIndex) {
        // brsa checks the destination against Count before any element is written.
        ArrayValidator.brsa(array, arrayIndex, Count);
        using (NodeEnumerator enumerator = GetNodeEnumerator()) {
            while (enumerator.MoveNext()) {
                array[arrayIndex++] = enumerator.Current;
            }
        }
    }

    public NodeEnumerator GetNodeEnumerator() {
        return new NodeEnumerator(this);
    }

    private protected sealed override IEnumerator<KeyValuePair<T0, T1>> __na2cb7a4b27e4408cab953be2() {
        return GetNodeEnumerator();
    }

    /// <summary>
    /// Handles three cases. With no root, it creates an empty dictionary, hands it to the owner and
    /// attaches an empty entries array. If the root already has entries, they are returned
    /// unchanged. If the root only has kids, every leaf's entries are appended in chain order into
    /// one array, the kids are detached, and the merged array is stored on the root.
    /// </summary>
    private PdfArray2 GetFlatEntries() {
        PdfDictionary2 node = owner.__nb4b082ff8199f92e98f18009();
        PdfArray2 entries;
        if (node == null) {
            node = PdfDictionary2.arab(0);
            owner.__n90e4f126fa40c44bb2d03f8f(node);
            entries = PdfArray2.bxjh();
            NodeCache<T0>.bawi(node, entries);
        } else {
            entries = NodeCache<T0>.bawh(node);
            if (entries == null) {
                // GetCount runs while the kids are still attached, so the capacity matches the
                // whole tree.
                entries = PdfArray2.bxjh(GetCount());
                List<Value2> buffer = null;
                using (NodeChainEnumerator leaves = new NodeChainEnumerator(NodeLinks.adja(node))) {
                    while (leaves.MoveNext()) {
                        IList<Value2> leafEntries = NodeCache<T0>.bawh(leaves.Current);
                        // A leaf holding any entry that is neither scalar nor
                        // __n48cece9e9655ce121a6ed65d is copied into a buffer and then cleared, so
                        // its items end up only in the merged array. The buffer is reused across
                        // leaves.
                        if (!leafEntries.All(item => item.IsScalar() || item.__n48cece9e9655ce121a6ed65d())) {
                            if (buffer == null) {
                                buffer = new List<Value2>(leafEntries);
                            } else {
                                buffer.Clear();
                                buffer.AddRange(leafEntries);
                            }
                            leafEntries.Clear();
                            leafEntries = buffer;
                        }
                        entries.bxjs<Value2>(leafEntries);
                    }
                }
                NodeLinks.adjb(node, null);
                NodeCache<T0>.bawi(node, entries);
            }
        }
        return entries;
    }

    /// <summary>
    /// Returns null when there is no root or no child's limits cover the key. A root without kids
    /// is searched as the leaf itself.
    /// </summary>
    private PdfArray2 FindLeafEntries(T0 key) {
        PdfDictionary2 node = owner.__nb4b082ff8199f92e98f18009();
        if (node == null) {
            return null;
        }
        PdfArray2 kids = NodeLinks.adja(node);
        while (kids != null) {
            node = FindChild(kids, key);
            if (node == null) {
                return null;
            }
            kids = NodeLinks.adja(node);
        }
        return NodeCache<T0>.bawh(node);
    }

    /// <summary>
    /// Binary search over children ordered by their limits [low, high]. Example: for limits [d, h]
    /// and key f, d &lt; f and h &gt; f, so the result is 0 and the child matches. For key k, h
    /// &lt; k keeps the result negative and the search moves right. A key between two children's
    /// ranges returns null.
    /// </summary>
    private static PdfDictionary2 FindChild(PdfArray2 kids, T0 key) {
        IComparer<T0> comparer = NodeCache<T0>.bawe;
        int low = 0;
        int high = kids.Count - 1;
        while (low <= high) {
            int middle = low + ((high - low) >> 1);
            PdfDictionary2 child = (PdfDictionary2)kids[middle].ToDirect();
            PdfArray2 limits = NodeLinks.adjc(child);
            int comparison = comparer.Compare((T0)(object)limits[0].ToDirect(), key);
            if (comparison < 0) {
                comparison = comparer.Compare((T0)(object)limits[1].ToDirect(), key);
                if (comparison > 0) {
                    comparison = 0;
                }
            }
            if (comparison == 0) {
                return child;
            }
            if (comparison < 0) {
                low = middle + 1;
            } else {
                high = middle - 1;
            }
        }
        return null;
    }

    private static bool FindKeyIndex(PdfArray2 entries, T0 key, out int index) {
        IComparer<T0> comparer = NodeCache<T0>.bawe;
        int low = 0;
        // The array holds Count / 2 pairs, so the search runs over pair positions and keys are
        // read at even entries.
        int high = entries.Count / 2 - 1;
        while (low <= high) {
            int middle = low + ((high - low) >> 1);
            index = middle * 2;
            int comparison = comparer.Compare((T0)(object)entries[index], key);
            if (comparison == 0) {
                return true;
            }
            if (comparison < 0) {
                low = middle + 1;
            } else {
                high = middle - 1;
            }
        }
        // On a miss, low is the first pair whose key is greater. Example: keys [b, d, f] and key e
        // end with low 2, so index is 4, just before f.
        index = low * 2;
        return false;
    }
}
