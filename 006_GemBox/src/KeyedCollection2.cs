/*
 * Append-only keyed collection: each standard mutation, meaning Add, Insert, Remove, indexer set
 * and Clear, reaches an override that throws NotSupportedException. Items enter only through
 * AddItem, which calls the base insert directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal abstract class KeyedCollection2<TKey, TItem> : KeyedCollection<TKey, TItem>
{
	/// <summary>
	/// With threshold 10, the base builds its lookup dictionary only after more than 10 items are
	/// stored; until then TryGetItem scans with Comparer.
	/// </summary>
	internal KeyedCollection2(IEqualityComparer<TKey> comparer) : base(comparer, 10) { }

	internal void AddItem(TItem item)
	{
		base.InsertItem(Count, item);
	}

	public bool TryGetItem(TKey key, out TItem item)
	{
		if (Dictionary != null)
			return Dictionary.TryGetValue(key, out item);

		foreach (var i in Items)
		{
			if (Comparer.Equals(GetKeyForItem(i), key))
			{
				item = i;
				return true;
			}
		}

		item = default;
		return false;
	}

	protected sealed override void InsertItem(int index, TItem item)
	{
		throw new NotSupportedException();
	}

	protected sealed override void RemoveItem(int index)
	{
		throw new NotSupportedException();
	}

	protected sealed override void SetItem(int index, TItem item)
	{
		throw new NotSupportedException();
	}

	protected sealed override void ClearItems()
	{
		throw new NotSupportedException();
	}
}
