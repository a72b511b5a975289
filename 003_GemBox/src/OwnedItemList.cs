/// <summary>
/// Abstract list base that keeps its items in order in a List and ties each item to the list
/// through AttachItem and DetachItem. Adds and removes go through InsertItem and RemoveAtIndex,
/// which keep list membership and ownership in step. Membership tests check the item's owner
/// instead of scanning. The core overrides required by OwnedCollectionBase forward to the public
/// members. Replacing, inserting at an arbitrary index, removing by value and clearing all throw
/// NotSupportedException, including when called through IList.
/// </summary>
internal abstract class OwnedItemList<TItem> : OwnedCollectionBase<TItem>, System.Collections.Generic.IList<TItem> where TItem : StyleBase2 {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly System.Collections.Generic.List<TItem> items = new System.Collections.Generic.List<TItem>();
    private protected OwnedItemList() {
    }
    public int Count {
        get {
            return items.Count;
        }
    }
    private protected sealed override int GetCountCore() {
        return Count;
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public TItem FirstItem {
        get {
            // An empty list yields default(TItem) instead of throwing; LastItem behaves the same
            // way.
            if (items.Count <= 0)
                return default(TItem);
            return items[0];
        }
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private protected sealed override TItem FirstCore {
        get {
            return FirstItem;
        }
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public TItem LastItem {
        get {
            if (items.Count <= 0)
                return default(TItem);
            return items[items.Count - 1];
        }
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private protected sealed override TItem LastCore {
        get {
            return LastItem;
        }
    }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public TItem this[int index] {
        get {
            return items[index];
        }
    }
    void InsertItem(int index, TItem item) {
        // Attaches before inserting, so the item is already owned by this list when it appears in
        // items; if AttachItem throws, items is left unchanged.
        AttachItem(item);
        items.Insert(index, item);
    }
    public void Add(TItem item) {
        // Appends at the end; AddLast does exactly the same.
        InsertItem(Count, item);
    }
    private protected sealed override void AddCore(TItem item) {
        Add(item);
    }
    public void AddLast(TItem item) {
        InsertItem(Count, item);
    }
    public void AddFirst(TItem item) {
        InsertItem(0, item);
    }
    internal void RemoveAtIndex(int index) {
        // Removes from items first and only then detaches, which is InsertItem's order reversed.
        TItem item = items[index];
        items.RemoveAt(index);
        DetachItem(item);
    }
    private protected sealed override bool RemoveCore(TItem item) {
        throw new System.NotSupportedException();
    }
    public void RemoveLast() {
        // On an empty list the index becomes -1 and List.RemoveAt throws
        // ArgumentOutOfRangeException; RemoveFirst likewise throws on an empty list.
        RemoveAtIndex(items.Count - 1);
    }
    public void RemoveFirst() {
        RemoveAtIndex(0);
    }
    public bool Contains(TItem item) {
        // Constant-time ownership test: true only for a non-null item whose owner is this list,
        // without scanning items.
        return item != null && item.GetOwner() == this;
    }
    private protected sealed override bool ContainsCore(TItem item) {
        return Contains(item);
    }
    public int IndexOf(TItem item) {
        // An item not owned by this list returns -1 at once; an owned item is located by a linear
        // search.
        if (!Contains(item))
            return -1;
        return items.IndexOf(item);
    }
    private protected sealed override void ClearCore() {
        throw new System.NotSupportedException();
    }
    private protected sealed override void CopyToCore(TItem[] array, int arrayIndex) {
        items.CopyTo(array, arrayIndex);
    }
    private protected sealed override void CopyToArrayCore(System.Array array, int index) {
        ((System.Collections.ICollection) items).CopyTo(array, index);
    }
    public System.Collections.Generic.List<TItem>.Enumerator GetItemEnumerator() {
        // Returns the List's struct enumerator, which avoids an allocation when consumed directly;
        // GetEnumeratorCore boxes it behind the interface.
        return items.GetEnumerator();
    }
    private protected sealed override System.Collections.Generic.IEnumerator<TItem> GetEnumeratorCore() {
        return GetItemEnumerator();
    }
    private protected sealed override System.Collections.IEnumerator GetNonGenericEnumeratorCore() {
        return ((System.Collections.IEnumerable) items).GetEnumerator();
    }
    // explicit interface implementation: System.Collections.Generic.IList<T>
    TItem System.Collections.Generic.IList<TItem>.this[int index] {
        get {
            return this[index];
        }
        set {
            throw new System.NotSupportedException();
        }
    }
    void System.Collections.Generic.IList<TItem>.Insert(int index, TItem item) {
        throw new System.NotSupportedException();
    }
    void System.Collections.Generic.IList<TItem>.RemoveAt(int index) {
        throw new System.NotSupportedException();
    }
}
