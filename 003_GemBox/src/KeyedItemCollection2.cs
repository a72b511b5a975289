/// <summary>
/// Holds at most one ImageSource per key, where the key is the item's DataKey cast to T0. The
/// dictionary is created on the first add, and for a repeated key the larger item wins.
/// </summary>
internal sealed class KeyedItemCollection2<T0> : ItemCollectionBase {
    System.Collections.Generic.Dictionary<T0, ImageSource> itemsByKey;

    #region Constructors
    public KeyedItemCollection2(System.Collections.Generic.IEnumerable<ImageSource> items = null) {
        if (items != null) {
            foreach (var item in items)
                AddItem(item);
        }
    }
    #endregion
    #region Indexers
    [System.Runtime.CompilerServices.IndexerName("Item")]
    public ImageSource this[T0 key] {
        get {
            // A key that is not present throws KeyNotFoundException.
            return itemsByKey[key];
        }
    }
    #endregion
    #region ItemCollectionBase Members
    /// <summary>
    /// For a repeated key, the item with the larger width times height wins, and on a tie the
    /// stored item stays. A DataKey that is not a T0 makes the cast throw InvalidCastException.
    /// </summary>
    public sealed override void AddItem(ImageSource item) {
        ImageSource existing;
        var key = GetKey(item);

        if (itemsByKey == null) {
            itemsByKey = new System.Collections.Generic.Dictionary<T0, ImageSource>() { { key, item } };
            return;
        }

        if (!itemsByKey.TryGetValue(key, out existing)) {
            itemsByKey.Add(key, item);
            return;
        }

        // keep the larger of the two items
        if (item.GetWidth() * item.GetHeight() > existing.GetWidth() * existing.GetHeight())
            itemsByKey[key] = item;
    }
    #endregion
    protected T0 GetKey(ImageSource item) {
        return (T0)item.DataKey;
    }

    protected KeyedItemCollection2<T0> CreateEmpty() {
        return new KeyedItemCollection2<T0>();
    }

    public KeyedItemCollection2<T0> Clone() {
        var copy = CreateEmpty();
        // The dictionary is copied, so later adds to the clone or the original don't affect each
        // other; a collection that has no items yet gives a clone that also has none.
        copy.itemsByKey = itemsByKey != null ? new System.Collections.Generic.Dictionary<T0, ImageSource>(itemsByKey) : null;
        return copy;
    }
}
