#pragma warning disable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;


/// <summary>
/// Keyed collection whose key comes from a selector; a creation threshold of zero builds the lookup
/// dictionary on the first add.
/// </summary>
sealed class KeyedItemCollection3<TKey, TItem> : System.Collections.ObjectModel.KeyedCollection<TKey, TItem>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Func<TItem, TKey> m_keySelector;

	public KeyedItemCollection3(System.Func<TItem, TKey> keySelector) : this(keySelector, null) { }

	public KeyedItemCollection3(System.Func<TItem, TKey> keySelector, IEqualityComparer<TKey> comparer) : base(comparer, 0)
	{
		m_keySelector = keySelector;
	}

	protected override TKey GetKeyForItem(TItem item)
	{
		return m_keySelector(item);
	}

	public TItem GetItemAt(int index)
	{
		return Items[index];
	}

	public bool TryGetItem(TKey key, out TItem item)
	{
		// The dictionary stays null while the collection is empty, so a lookup then reports not
		// found.
		if (Dictionary != null)
		{
			return Dictionary.TryGetValue(key, out item);
		}

		item = default;
		return false;
	}

	/// <summary>
	/// Returns the default value when the key is missing, so a null result cannot tell a missing
	/// key from a stored null.
	/// </summary>
	public TItem GetItemByKey(TKey key)
	{
		TItem item;

		TryGetItem(key, out item);

		return item;
	}

	public void ChangeKey(TItem item, TKey newKey)
	{
		ChangeItemKey(item, newKey);
	}
}
