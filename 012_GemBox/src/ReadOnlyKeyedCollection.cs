/*
 * Keyed collection whose public insert, remove, replace and clear paths all throw
 * NotSupportedException. Items enter only through AddInternal, which calls the base InsertItem
 * directly.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

abstract class ReadOnlyKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>
{
    /// <summary>
    /// The base builds its key dictionary only once the count exceeds 10.
    /// </summary>
    internal ReadOnlyKeyedCollection(IEqualityComparer<TKey> comparer) : base(comparer, 10) { }
    internal void AddInternal(TItem item){ base.InsertItem(Count, item); }
    public bool TryGetByKey(TKey key, out TItem item)
    {
        // Until then Dictionary is null, so keys are matched by a linear scan using the same
        // comparer.
        if (Dictionary != null) {
            return Dictionary.TryGetValue(key, out item);
        }
        foreach (var candidate in Items) {
            if (Comparer.Equals(GetKeyForItem(candidate), key)) {
                item = candidate;
                return true;
            }
        }
        item = default(TItem);
        return false;
    }
    protected sealed override void InsertItem(int index, TItem item) { throw new System.NotSupportedException(); }
    protected sealed override void RemoveItem(int index) { throw new System.NotSupportedException(); }
    protected sealed override void SetItem(int index, TItem item) { throw new System.NotSupportedException(); }
    protected sealed override void ClearItems() { throw new System.NotSupportedException(); }
}
