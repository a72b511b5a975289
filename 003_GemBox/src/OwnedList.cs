/// <summary>
/// Keeps a list of styled elements that belong to one owner, stamping each element with that owner
/// when it enters and clearing the stamp when it leaves. Membership is decided by that owner link,
/// and keys must be unique. A read-only list is searched through ListSearch; a writable one is
/// scanned linearly. The list also resolves a default item and finds items by key or by localized
/// name. When it has nothing to offer, it falls back to a built-in item or delegates to another
/// collection reached through the owner. Every write first passes the owner's lock check.
/// </summary>
[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<StyledElementBase>))]
internal sealed class OwnedList : System.Collections.Generic.IList<StyledElementBase>, System.Collections.Generic.ICollection<StyledElementBase>, System.Collections.Generic.IEnumerable<StyledElementBase>, System.Collections.IEnumerable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private StyledElementBase fallbackItem;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.IList<StyledElementBase> items;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ElementBase2 owner;

    /// <summary>
    /// Every initial item is stamped with the owner so that Contains recognises it. The list passed
    /// in is stored by reference.
    /// </summary>
    internal OwnedList(ElementBase2 owner, System.Collections.Generic.IList<StyledElementBase> items) {
        this.owner = owner;
        this.items = items;
        for (int i = 0; i < this.items.Count; i++)
            this.items[i].ApplyStyle(this.owner);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private StyledElementBase defaultItem;
    public bool IsReadOnly => owner.GetOwner().bgmn();
    public int Count => items.Count;
    public StyledElementBase this[int index] {
        get {
            return items[index];
        }
        // Validation receives the target index, so an item whose key already sits at that same
        // slot is accepted. The old item is detached before the new one is stored and attached.
        set {
            CheckWritable();
            ValidateItem(value, index);
            Detach(items[index]);
            items[index] = value;
            Attach(value);
        }
    }

    /// <summary>
    /// An item counts as a member when its style refers to this owner, and null gives false. No
    /// scan of the list takes place.
    /// </summary>
    public bool Contains(StyledElementBase item) {
        return (object)item?.GetStyle() == (object)owner;
    }

    /// <summary>
    /// The owner check runs first, so an item from another owner with an equal key gives -1 instead
    /// of the index of the local item.
    /// </summary>
    public int IndexOf(StyledElementBase item) {
        if (!Contains(item))
            return -1;
        return IndexOfKey(item.__n0618377ecea7c97cc278e372());
    }

    public void Insert(int index, StyledElementBase item) {
        CheckWritable();
        // Passing -1 makes any existing item with the same key a conflict, so duplicates are
        // rejected on insert.
        ValidateItem(item, -1);
        items.Insert(index, item);
        Attach(item);
    }

    public void Add(StyledElementBase item) {
        Insert(Count, item);
    }

    public void RemoveAt(int index) {
        CheckWritable();
        Detach(items[index]);
        items.RemoveAt(index);
    }

    public bool Remove(StyledElementBase item) {
        int index;
        index = IndexOf(item);
        if (index >= 0) {
            RemoveAt(index);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each item is detached before the list is emptied, so none keeps pointing at this owner.
    /// </summary>
    public void Clear() {
        CheckWritable();
        for (int i = 0; i < items.Count; i++)
            Detach(items[i]);
        items.Clear();
    }

    public void CopyTo(StyledElementBase[] array, int arrayIndex) {
        items.CopyTo(array, arrayIndex);
    }

    public System.Collections.Generic.IEnumerator<StyledElementBase> GetEnumerator() {
        return items.GetEnumerator();
    }

    private static Side2 CreateFallbackItem(ElementBase2 owner) {
        Side2 item = new Side2(FontDescriptor5.poq, 1d, 0.671875, -0.15625, 0.078125, 0.3125, 0.078125, (string)null, GlyphMap2.amiv, (System.Collections.Generic.Dictionary<int, double>)null);
        item.ApplyStyle(owner);
        return item;
    }

    /// <summary>
    /// The fallback is built once and cached. It is available only when the owner reports
    /// IsFormula; otherwise InvalidOperationException is thrown.
    /// </summary>
    private StyledElementBase GetFallbackItem() {
        StyledElementBase result = fallbackItem;
        if (result == null) {
            var @this = this;
            if (!owner.IsFormula())
                throw new System.InvalidOperationException();
            result = @this.fallbackItem = CreateFallbackItem(owner);
        }
        return result;
    }

    /// <summary>
    /// The result is cached only when Search reports read-only. Otherwise the found item is
    /// returned without caching, and it may be null. Attach and Detach clear this cache, so it is
    /// recomputed after any change.
    /// </summary>
    internal StyledElementBase GetDefaultItem() {
        if (defaultItem == null) {
            StyledElementBase defaultFormat;
            bool isReadOnly;
            defaultFormat = Search(FontDescriptor5.poq, out isReadOnly, -1);
            if (!isReadOnly)
                return defaultFormat;
            defaultItem = defaultFormat ?? GetFallbackItem();
        }
        return defaultItem;
    }

    /// <summary>
    /// First tries an exact case-insensitive match against every localized name. Failing that, it
    /// builds a map of upper-cased names and drops trailing words one at a time: for "ABC DEF GHI"
    /// it tries "ABC DEF", then "ABC". The loop stops at a leading space because the index must be
    /// above zero. A null name throws on ToUpperInvariant.
    /// </summary>
    internal StyledElementBase FindByName(string name) {
        StyledElementBase fallbackFormat2;
        name = name.ToUpperInvariant();
        foreach (var blockFormat in this)
            if (blockFormat.LocalizedNames is { } textSettings) {
                foreach (var item in textSettings) {
                    if (name.Equals(item.Value, System.StringComparison.OrdinalIgnoreCase))
                        return blockFormat;
                }
            }
        System.Collections.Generic.Dictionary<string, StyledElementBase> textSettingNames;
        textSettingNames = new System.Collections.Generic.Dictionary<string, StyledElementBase>();
        foreach (var blockFormat in this)
            if (blockFormat.LocalizedNames is { } textSettings2) {
            foreach (var item in textSettings2) {
                StringHelper.cuxu<string, StyledElementBase>(textSettingNames, item.Value.ToUpperInvariant(), blockFormat);
            }
            }
        for (int spaceIndex = name.LastIndexOf(' '); spaceIndex > 0; spaceIndex = name.LastIndexOf(' ')) {
            name = name.Substring(0, spaceIndex);
            if (textSettingNames.TryGetValue(name, out fallbackFormat2))
                return fallbackFormat2;
        }
        return null;
    }

    internal StyledElementBase FindByKey(FontDescriptor5 key) {
        bool isReadOnly;
        // Keys for which poy() is true resolve to the default item. All other keys are searched
        // with no flag (-1).
        return key.poy() ? GetDefaultItem() : Search(key, out isReadOnly, -1);
    }

    /// <summary>
    /// When the list is read-only, it starts with an exact key lookup and accepts that item if no
    /// flag is asked for (flag below zero) or the item has the flag. Otherwise it takes a first
    /// candidate (item 0, or the first item with the flag) and walks the rest. It replaces the
    /// candidate whenever pph returns true for the new item's score, the current score and the
    /// key's score. isReadOnly stays true unless the search is delegated.
    /// </summary>
    internal StyledElementBase Search(FontDescriptor5 key, out bool isReadOnly, int flag) {
        StyledElementBase defaultFormat;
        int i;
        FontDescriptor5.mw fontScore;
        isReadOnly = true;
        if (IsReadOnly && ListSearch.vrx<StyledElementBase, FontDescriptor5>(items, key, out int defaultIndex)) {
            defaultFormat = items[defaultIndex];
            if (flag < 0 || defaultFormat.HasFlag(flag))
                return defaultFormat;
        }
        if (items.Count > 0) {
            if (flag < 0) {
                i = 0;
                defaultFormat = items[0];
            } else {
                defaultFormat = null;
                for (i = 0; i < items.Count; i++) {
                    var blockFormat = items[i];
                    if (blockFormat.HasFlag(flag)) {
                        defaultFormat = blockFormat;
                        break;
                    }
                }
                // No item carries the requested flag, so null is returned without delegating.
                if (defaultFormat == null)
                    return null;
            }
            var refScore = key.poz();
            fontScore = defaultFormat.__n0618377ecea7c97cc278e372().poz();
            for (i++; i < items.Count; i++) {
                var blockFormat = items[i];
                var otherScore = blockFormat.__n0618377ecea7c97cc278e372().poz();
                if (otherScore.pph(fontScore, refScore) && (flag < 0 || blockFormat.HasFlag(flag))) {
                    defaultFormat = blockFormat;
                    fontScore = otherScore;
                }
            }
            return defaultFormat;
        }
        // An empty list delegates the search to another collection reached through the owner, and
        // reports that collection's read-only state.
        if (owner.__nfaa62ff59d2701f7d18b307e().Count == 1 && owner.__nfaa62ff59d2701f7d18b307e()[0].rcb()) {
            isReadOnly = owner.__nfaa62ff59d2701f7d18b307e().IsReadOnly;
            return ((kcy)owner).cfhk().GetChildCollection().Search(key, out bool _, flag);
        }
        return null;
    }

    internal int IndexOfKey(FontDescriptor5 key) {
        // Only a read-only list is searched through ListSearch.vrx; a writable one is scanned
        // below.
        if (IsReadOnly) {
            if (!ListSearch.vrx<StyledElementBase, FontDescriptor5>(items, key, out int index))
                return -1;
            return index;
        }
        for (int i = 0; i < items.Count; i++) {
            // A linear scan for the unsorted case. It compares each item's key against the key.
            if (items[i].__n0618377ecea7c97cc278e372().Equals(key))
                return i;
        }
        return -1;
    }

    private void CheckWritable() {
        owner.ThrowIfLocked();
    }

    /// <summary>
    /// Rejects null, an item already owned by any owner, and an item whose key is already present
    /// at a different index.
    /// </summary>
    private void ValidateItem(StyledElementBase item, int index) {
        ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535592758));
        if (item.GetStyle() != null)
            throw new System.ArgumentException();
        int existingIndex;
        existingIndex = IndexOfKey(item.__n0618377ecea7c97cc278e372());
        if (existingIndex >= 0 && existingIndex != index)
            throw new System.ArgumentException(StringTable.GetLabel(-535402497));
    }

    /// <summary>
    /// Both Detach and Attach drop the cached default item, since any change may alter which item
    /// Search picks.
    /// </summary>
    private void Detach(StyledElementBase item) {
        item.ApplyStyle(null);
        defaultItem = null;
    }

    private void Attach(StyledElementBase item) {
        item.ApplyStyle(owner);
        defaultItem = null;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
}
