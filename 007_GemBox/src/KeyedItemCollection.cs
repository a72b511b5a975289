/*
 * Keyed collection that grows only through AddItem, since every inherited mutator is routed to an
 * override that throws; lookups use the base dictionary once it exists and a linear scan before
 * that.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal abstract class KeyedItemCollection<TKey, TItem> : KeyedCollection<TKey, TItem>
{
	internal KeyedItemCollection(IEqualityComparer<TKey> comparer) : base(comparer, 10)
	{
	}

	internal void AddItem(TItem item)
	{
		// Calls the base insert directly, because the sealed InsertItem override below throws for
		// every other caller.
		base.InsertItem(this.Count, item);
	}

	public bool TryGetItem(TKey key, out TItem item)
	{
		// With threshold 10, the base builds its dictionary only once the count exceeds 10, so
		// smaller collections take the scan below.
		if (this.Dictionary != null)
			return this.Dictionary.TryGetValue(key, out item);

		foreach (TItem i in this.Items)
		{
			if (this.Comparer.Equals(this.GetKeyForItem(i), key))
			{
				item = i;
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
