/*
 * Keeps a list of items tied to one FontCollection. Attaching stamps the owner on an item through
 * SetInfo and releasing clears that stamp, and Contains judges membership by the stamp rather than
 * by searching the list. Edits are refused while the owner's mode is read-only, and in that state
 * the list is treated as sorted by key so lookups use binary search. ResolveDefault caches its
 * result until any attach or release clears the cache.
 */
using GemBox.Collections;
using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Represents a list of <see cref="LocalizedNamedItem"/> instances owned by a <see cref="FontCollection"/>.
/// </summary>
[DebuggerTypeProxy(typeof(CollectionDebugView<LocalizedNamedItem>))]
internal sealed class OwnedElementList : IList<LocalizedNamedItem>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontCollection owner;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IList<LocalizedNamedItem> items;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedNamedItem defaultItem;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LocalizedNamedItem fallbackItem;

	/// <summary>
	/// Initializes a new instance of the <see cref="OwnedElementList"/> class by storing the specified parameters.
	/// </summary>
	/// <param name="owner">The <see cref="FontCollection"/> instance containing this collection.</param>
	/// <param name="items">The backing collection.</param>
	internal OwnedElementList(FontCollection owner, IList<LocalizedNamedItem> items)
	{
		this.owner = owner;
		this.items = items;

		// Initial items are attached without the null, ownership and duplicate-key checks that
		// Insert applies.
		for (int i = 0; i < items.Count; i++)
		{
			items[i].SetInfo(owner);
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return owner.GetMode().IsReadOnly();
		}
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	public LocalizedNamedItem this[int index]
	{
		get
		{
			return items[index];
		}
		set
		{
			ThrowIfReadOnly();

			// Passing the index lets the replacement share its key with the item already at that
			// position.
			VerifyItem(value, index);

			// The old item is released first, so its owner stamp is cleared and VerifyItem will
			// accept it elsewhere.
			ReleaseItem(items[index]);
			items[index] = value;
			AttachItem(value);
		}
	}

	public bool Contains(LocalizedNamedItem item)
	{
		// A null item gives false through the null-conditional; otherwise only the owner stamp is
		// compared.
		return (object)item?.GetInfo() == owner;
	}

	public int IndexOf(LocalizedNamedItem item)
	{
		// Looks up by key, so the result is the position of the stored item with the same
		// identifier.
		return Contains(item) ? IndexOfKey(item.Identifier()) : -1;
	}

	public void Insert(int index, LocalizedNamedItem item)
	{
		ThrowIfReadOnly();

		// Index -1 makes any stored item with the same key a conflict.
		VerifyItem(item, -1);

		items.Insert(index, item);
		AttachItem(item);
	}

	public void Add(LocalizedNamedItem item)
	{
		Insert(Count, item);
	}

	public void RemoveAt(int index)
	{
		ThrowIfReadOnly();

		ReleaseItem(items[index]);
		items.RemoveAt(index);
	}

	public bool Remove(LocalizedNamedItem item)
	{
		int index = IndexOf(item);
		if (index >= 0)
		{
			RemoveAt(index);
			return true;
		}
		return false;
	}

	public void Clear()
	{
		ThrowIfReadOnly();

		for (int i = 0; i < items.Count; i++)
		{
			ReleaseItem(items[i]);
		}

		items.Clear();
	}

	public void CopyTo(LocalizedNamedItem[] array, int arrayIndex)
	{
		items.CopyTo(array, arrayIndex);
	}

	public IEnumerator<LocalizedNamedItem> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	/// <summary>
	/// Gets the item that has default metrics.
	/// </summary>
	/// <returns>The item that has default metrics.</returns>
	private LocalizedNamedItem GetFallbackItem()
	{
		LocalizedNamedItem item = fallbackItem;
		if (item == null)
		{
			// Only a top-level owner may create the fallback; for any other owner
			// InvalidOperationException is thrown.
			if (!owner.IsTopLevel())
			{
				throw new InvalidOperationException();
			}

			item = fallbackItem = CreateFallbackItem(owner);
		}

		return item;
	}

	internal LocalizedNamedItem ResolveDefault()
	{
		if (defaultItem == null)
		{
			LocalizedNamedItem item;
			bool mayBeNull;
			item = FindMatch(FontKey2.Default, out mayBeNull, -1);

			// A false flag comes only from delegating to an editable base collection, so that
			// result is returned without being cached.
			if (!mayBeNull)
			{
				return item;
			}

			defaultItem = item ?? GetFallbackItem();
		}

		return defaultItem;
	}

	internal LocalizedNamedItem FindByName(string name)
	{
		// A null name throws here. Uppercasing lets the later dictionary lookups match the
		// upper-case keys.
		name = name.ToUpperInvariant();

		// Look for an item with a matching localized name.
		foreach (var item in this)
		{
			// First pass: the first item in list order that has any localized name equal to the
			// whole name, ignoring case, wins.
			var localNames = item.LocalizedNames;
			if (localNames != null)
			{
				foreach (var keyValue in localNames)
				{
					if (name.Equals(keyValue.Value, StringComparison.OrdinalIgnoreCase))
					{
						return item;
					}
				}
			}
		}

		// Collect all localized names in upper case.
		var names = new Dictionary<string, LocalizedNamedItem>();
		foreach (var item in this)
		{
			var itemNames = item.LocalizedNames;
			if (itemNames != null)
			{
				foreach (var keyValue in itemNames)
				{
					// Keys are upper-cased values, and how TrySet treats a name already present
					// decides which item wins a duplicate.
					StringExtensions.TrySet(names, keyValue.Value.ToUpperInvariant(), item);
				}
			}
		}

		// Remove last words until there is a match.
		for (int i = name.LastIndexOf(' '); i > 0; i = name.LastIndexOf(' '))
		{
			// Drops the last word each round: 'ARIAL NARROW BOLD' tries 'ARIAL NARROW', then
			// 'ARIAL'. The loop stops when no space remains past position 0, and the method then
			// returns null.
			name = name.Substring(0, i);
			LocalizedNamedItem match;
			if (names.TryGetValue(name, out match))
			{
				return match;
			}
		}

		return null;
	}

	internal LocalizedNamedItem LookupByKey(FontKey2 key)
	{
		if (!key.IsEmpty())
		{
			bool mayBeNull;

			return FindMatch(key, out mayBeNull, -1);
		}

		return ResolveDefault();
	}

	/// <summary>
	/// Creates the item with default metrics.
	/// </summary>
	/// <param name="owner">The <see cref="FontCollection"/> instance.</param>
	/// <returns>The item with default metrics.</returns>
	private static TextRun3 CreateFallbackItem(FontCollection owner)
	{
		// Fixed metrics with no name, empty effects and no width table, attached to the given
		// owner.
		var item = new TextRun3(FontKey2.Default, 1d, 0.671875, -0.15625, 0.078125, 0.3125, 0.078125, (string)null, FontEffectCollection.Empty, (Dictionary<int, double>)null);
		item.SetInfo(owner);

		return item;
	}

	internal LocalizedNamedItem FindMatch(FontKey2 key, out bool mayBeNull, int selectable)
	{
		mayBeNull = true;

		// If the collection is sorted and already contains this key, then return it.
		int index;
		// Binary search is used only in read-only mode. A hit that lacks the selectable index
		// falls through to the nearest-item scan.
		if (IsReadOnly && ListExtensions.BinarySearch<LocalizedNamedItem, FontKey2>(items, key, out index))
		{
			LocalizedNamedItem item = items[index];
			if (selectable < 0 || item.ContainsIndex(selectable))
			{
				return item;
			}
		}

		// Try to find the closest item.
		if (items.Count > 0)
		{
			LocalizedNamedItem match;

			// A negative selectable turns off filtering, so the scan starts at the first item.
			// Otherwise it starts at the first item containing that index, or returns null if none
			// does.
			if (selectable < 0)
			{
				index = 0;
				match = items[0];
			}
			else
			{
				match = null;
				index = 0;
				for (; index < items.Count; ++index)
				{
					var other = items[index];
					if (other.ContainsIndex(selectable))
					{
						match = other;
						break;
					}
				}
				if (match == null)
				{
					return null;
				}
			}

			var keyVector = key.ToVector();
			var matchVector = match.Identifier().ToVector();

			++index;
			for (; index < items.Count; ++index)
			{
				var other = items[index];
				var otherVector = other.Identifier().ToVector();

				// Replaces the candidate when IsLessThan, given the key's vector, ranks the other
				// item's vector ahead of it.
				if (otherVector.IsLessThan(matchVector, keyVector))
				{
					if (selectable < 0 || other.ContainsIndex(selectable))
					{
						match = other;
						matchVector = otherVector;
					}
				}
			}

			return match;
		}

		// Try to find the matching item in the base collection.
		if (owner.GetChildren().Count == 1 && owner.GetChildren()[0].IsPrimary())
		{
			mayBeNull = owner.GetChildren().IsReadOnly;

			bool baseMayBeNull;
			return ((DocumentModel2)owner).ResolveBase().GetItemList().FindMatch(key, out baseMayBeNull, selectable);
		}

		return null;
	}

	internal int IndexOfKey(FontKey2 key)
	{
		if (IsReadOnly)
		{
			int index;
			if (!ListExtensions.BinarySearch<LocalizedNamedItem, FontKey2>(items, key, out index))
			{
				return -1;
			}
			return index;
		}

		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].Identifier().Equals(key))
			{
				return i;
			}
		}
		return -1;
	}

	private void ThrowIfReadOnly()
	{
		owner.ThrowIfReadOnly();
	}

	private void VerifyItem(LocalizedNamedItem item, int index)
	{
		ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865273197));

		// An item already attached to any collection is rejected.
		if (item.GetInfo() != null)
		{
			throw new ArgumentException();
		}

		int i = IndexOfKey(item.Identifier());
		// Another item with the same key elsewhere is a duplicate; the same position is allowed so
		// an item can be replaced.
		if (i >= 0 && i != index)
		{
			throw new ArgumentException(ResourceStrings.GetString(-1865142334));
		}
	}

	private void ReleaseItem(LocalizedNamedItem item)
	{
		item.SetInfo(null);

		// Any change in membership can change the default, so the cache is cleared.
		defaultItem = null;
	}

	private void AttachItem(LocalizedNamedItem item)
	{
		item.SetInfo(owner);

		defaultItem = null;
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
