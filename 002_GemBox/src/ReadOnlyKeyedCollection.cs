/*
 * A keyed collection that throws on the base insert, remove, replace and clear paths, so it grows
 * only through AddItem and never shrinks. TryGetItem uses the lookup dictionary when one exists,
 * and otherwise scans the items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal abstract class ReadOnlyKeyedCollection<T0, T1> : KeyedCollection<T0, T1>
{
	/// <summary>
	/// With a threshold of 10, the base class builds its lookup dictionary only once more than ten
	/// items are held.
	/// </summary>
	internal ReadOnlyKeyedCollection(IEqualityComparer<T0> comparer)
		: base(comparer, 10)
	{
	}

	/// <summary>
	/// Calls the base InsertItem directly, bypassing the sealed override that throws, and appends
	/// the item at the end.
	/// </summary>
	internal void AddItem(T1 item)
	{
		base.InsertItem(base.Count, item);
	}

	public bool TryGetItem(T0 key, out T1 val)
	{
		if (base.Dictionary != null)
		{
			return base.Dictionary.TryGetValue(key, out val);
		}
		foreach (T1 item in base.Items)
		{
			if (base.Comparer.Equals(GetKeyForItem(item), key))
			{
				val = item;
				return true;
			}
		}
		val = default(T1);
		return false;
	}

	protected sealed override void InsertItem(int index, T1 item)
	{
		throw new NotSupportedException();
	}

	protected sealed override void RemoveItem(int index)
	{
		throw new NotSupportedException();
	}

	protected sealed override void SetItem(int index, T1 item)
	{
		throw new NotSupportedException();
	}

	protected sealed override void ClearItems()
	{
		throw new NotSupportedException();
	}
}
