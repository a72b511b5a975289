/*
 * Keyed collection that outside callers cannot change: the insert, remove, set and clear overrides
 * all throw NotSupportedException, while derived classes add items through AddItem.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal abstract class ReadOnlyKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>
{
	internal ReadOnlyKeyedCollection(IEqualityComparer<TKey> comparer)
		: base(comparer, 10)
	{
	}
	internal void AddItem(TItem item)
	{
		// Calling base.InsertItem directly skips the throwing override and appends the item at the
		// end.
		base.InsertItem(Count, item);
	}
	public bool TryGetItem(TKey key, out TItem item)
	{
		if (base.Dictionary != null)
		{
			return base.Dictionary.TryGetValue(key, out item);
		}
		// Below the threshold there is no dictionary, so lookup scans the items in order using the
		// comparer.
		foreach (TItem current in base.Items)
		{
			if (base.Comparer.Equals(GetKeyForItem(current), key))
			{
				item = current;
				return true;
			}
		}
		item = default(TItem);
		return false;
	}
	protected sealed override void InsertItem(int index, TItem item)
	{
		throw new System.NotSupportedException();
	}
	protected sealed override void RemoveItem(int index)
	{
		throw new System.NotSupportedException();
	}
	protected sealed override void SetItem(int index, TItem item)
	{
		throw new System.NotSupportedException();
	}
	protected sealed override void ClearItems()
	{
		throw new System.NotSupportedException();
	}
}
