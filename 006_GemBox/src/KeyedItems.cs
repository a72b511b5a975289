/*
 * Keys items by a selector supplied by the caller on top of KeyedCollection, adding access by
 * index, lookup that does not throw and key changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class KeyedItems<TKey, TItem> : System.Collections.ObjectModel.KeyedCollection<TKey,TItem> {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<TItem, TKey> keySelector;

    public KeyedItems (Func<TItem,TKey> keySelector) : this (keySelector, null) {
    }
    /// <summary>
    /// A threshold of 0 makes the base class build its lookup dictionary on the first added item,
    /// so Dictionary is null until then.
    /// </summary>
    public KeyedItems (Func<TItem,TKey> keySelector, IEqualityComparer<TKey> comparer) : base (comparer, 0) {
        this.keySelector = keySelector;
    }
    protected override TKey GetKeyForItem (TItem item) {
        return this.keySelector (item);
    }

    public TItem GetItemAt (Int32 index) {
        return this.Items[index];
    }
    public Boolean TryGetItem (TKey key, out TItem item) {
        if (this.Dictionary != null) {
            return this.Dictionary.TryGetValue (key, out item);
        }
        item = default;
        return false;
    }
    /// <summary>
    /// A missing key yields default(TItem) instead of throwing.
    /// </summary>
    public TItem GetItemByKey (TKey key) {
        this.TryGetItem (key, out TItem item);
        return item;
    }
    public void ChangeKey (TItem item, TKey newKey) {
        base.ChangeItemKey (item, newKey);
    }
}
