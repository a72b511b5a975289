/// <summary>
/// Struct wrapper around a ListItemCollection: GetIterator and both interface GetEnumerator methods
/// each create a new ItemEnumerator over the same collection, so every enumeration starts afresh
/// and only the collection reference is stored.
/// </summary>
internal struct ItemEnumerable : System.Collections.Generic.IEnumerable<ListItem>, System.Collections.IEnumerable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ListItemCollection items;
    internal ItemEnumerable(ListItemCollection items) {
        this.items = items;
    }
    public ItemEnumerator GetIterator() {
        return new ItemEnumerator(items);
    }
    System.Collections.Generic.IEnumerator<ListItem> System.Collections.Generic.IEnumerable<ListItem>.GetEnumerator() {
        return GetIterator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetIterator();
    }
}
