/*
 * Keeps items in insertion order with lookup by a key that a delegate computes from each item. The
 * base gets a dictionary threshold of zero, so its lookup dictionary is built on the first add.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

internal sealed class FuncKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>
{
    public FuncKeyedCollection(Func<TItem, TKey> getKeyForItem) : this(getKeyForItem, null) { }
    public FuncKeyedCollection(Func<TItem, TKey> getKeyForItem, IEqualityComparer<TKey> comparer) : base(comparer, 0) => this.getKeyForItem = getKeyForItem;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Func<TItem, TKey> getKeyForItem;

	protected override TKey GetKeyForItem(TItem item)
    => this.getKeyForItem(item);

	public TItem GetItemAt(int index)
	=> this.Items[index];

	public bool TryGetItem(TKey key, out TItem item)
	{
		// Dictionary is null until an item has been added; an empty collection then reports a miss
		// instead of throwing.
		if (this.Dictionary != null)
			return this.Dictionary.TryGetValue(key, out item);

		item = default(TItem);
		return false;
	}

	/// <summary>
	/// Returns default(TItem) for a missing key instead of throwing, so a null result cannot tell a
	/// miss from a stored null.
	/// </summary>
	public TItem GetItem(TKey key)
	{
		this.TryGetItem(key, out var item);
		return item;
	}

	public void ChangeKey(TItem item, TKey newKey)
		=> base.ChangeItemKey(item, newKey);
}
