/*
 * Presents the owner document's named-item dictionary as a list, filtered to keys whose registry
 * index equals the bookmark's level. Reads go through Entries, which rebuilds a cached key/value
 * list whenever the dictionary count differs from the last count seen. Mutations change the shared
 * dictionary first, then patch the cached list and store the new count so the next read can skip
 * the rebuild. A bookmark that is not top level sees an empty list, and every mutator calls
 * EnsureTopLevel first. Replacement by index, ranges, subsets and raw value conversion throw
 * NotSupportedException.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class NamedValueCollection : CollectionBase<PdfEntry>
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfBookmark bookmark;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<KeyValuePair<GlyphKey, PdfEntry>> memberData =
		new List<KeyValuePair<GlyphKey, PdfEntry>>();

	/// <summary>
	/// Dictionary count seen at the last rebuild; -1 forces the cached list to be rebuilt on the
	/// next access.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int dictionaryCount = -1;

	#endregion

	#region Constructors

	internal NamedValueCollection(PdfBookmark bookmark)
		: base(null)
	{
		this.bookmark = bookmark;
	}

	#endregion

	#region Properties

	#region [protected]

	internal override ObjectCollectionBase Source
	{
		get { return null; }
	}

	#endregion

	#endregion

	#region Methods

	#region [private]

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<KeyValuePair<GlyphKey, PdfEntry>> Entries
	{
		// Example: a dictionary of 5 items with 2 keys at this level gives a 2-item list and
		// stores 5. While the count stays 5, the list is reused without scanning.
		get
		{
			if (this.bookmark.IsTopLevel())
			{
				var dictionary = this.bookmark.GetOwnerDocument().GetNamedItems();

				if (dictionaryCount != dictionary.GetCount())
				{
					this.memberData.Clear();
					var level = this.bookmark.GetLevel();
					using (var enumerator = dictionary.GetNodeEnumerator())
					{
						while (enumerator.MoveNext())
						{
							var keyValue = enumerator.Current;
							if (NamedItemRegistry.GetIndex(keyValue.Key) == level)
								this.memberData.Add(keyValue);
						}
					}

					dictionaryCount = dictionary.GetCount();
				}
			}
			else
			{
				// For a bookmark that is not top level the view is empty and the marker is reset,
				// so a later top-level read rebuilds.
				this.memberData.Clear();
				this.dictionaryCount = -1;
			}

			return this.memberData;
		}
	}

	#endregion

	#region [protected]

	internal override PdfArray2 GetSubset()
	{
		throw new System.NotSupportedException();
	}

	internal override IEditable GetRange()
	{
		throw new System.NotSupportedException();
	}

	internal override IValueReference GetCursor()
	{
		throw new System.NotSupportedException();
	}

	internal override bool IsFixedSize()
	{
		return false;
	}

	private protected override bool IsSynchronized()
	{
		return false;
	}

	private protected override bool IsFrozen()
	{
		return false;
	}

	private protected override object GetDefaultValue()
	{
		return null;
	}

	private protected override int GetMaxLength()
	{
		throw new System.NotSupportedException();
	}

	private protected override int Count()
	{
		return this.Entries.Count;
	}

	#endregion

	#region [public]

	/// <summary>
	/// Set may replace an existing key without changing the dictionary count. The count check alone
	/// would then miss the change, so the marker is reset to -1.
	/// </summary>
	public PdfEntry AddNew(string value)
	{
		this.bookmark.EnsureTopLevel();

		var valueFormula = PdfEntry.Create(value);
		valueFormula.Freeze();

		var key = NamedItemRegistry.CreateName(value, this.bookmark.GetLevel());
		this.bookmark.GetOwnerDocument().GetNamedItems().Set(key, valueFormula);
		this.dictionaryCount = -1;

		return valueFormula;
	}

	/// <summary>
	/// Unlike AddNew, the marker is left alone, so the next read rebuilds the list only if the
	/// dictionary count changed.
	/// </summary>
	public PdfEntry Create(string value)
	{
		this.bookmark.EnsureTopLevel();

		var dictionary = this.bookmark.GetOwnerDocument().GetNamedItems();
		GlyphKey key;
		var valueFormula = PdfEntry.CreateUnique(value, dictionary, false, this.bookmark.GetLevel(), out key);
		dictionary.Set(key, valueFormula);

		return valueFormula;
	}

	#endregion

	#region [protected]

	private protected override PdfEntry ToValue(Value2 value)
	{
		throw new System.NotSupportedException();
	}

	private protected override Value2 FromValue(PdfEntry item)
	{
		throw new System.NotSupportedException();
	}

	private protected override PdfEntry ValueAt(int index)
	{
		return this.Entries[index].Value;
	}

	private protected override void SetValueAt(int index, PdfEntry value)
	{
		throw new System.NotSupportedException(StringTable.GetLabel(-535439109));
	}

	private protected override void Add(PdfEntry item)
	{
		ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535376828));

		this.bookmark.EnsureTopLevel();

		var dictionary = this.bookmark.GetOwnerDocument().GetNamedItems();
		GlyphKey existingKey;
		// An entry already stored under any key is rejected with ArgumentException.
		if (dictionary.TryGetKey(item, out existingKey))
		{
			throw new System.ArgumentException(FormatHelper.FormatText(StringTable.GetLabel(-535542534), new object[] { item.GetName() }), StringTable.GetLabel(-535542736));
		}
		else
		{
			var keyValue = new KeyValuePair<GlyphKey, PdfEntry>(NamedItemRegistry.CreateName(item.GetName(), this.bookmark.GetLevel()), item);
			// The cached list is fetched before the dictionary grows. Reading Entries afterwards
			// would see a new count and rebuild with the item already in it, and the next line
			// would then add it a second time.
			var keyValues = this.Entries;
			dictionary.Add(keyValue);
			keyValues.Add(keyValue);

			this.dictionaryCount = dictionary.GetCount();
		}
	}

	private protected override void Insert(int index, PdfEntry item)
	{
		// Only appending is allowed: an index equal to Count becomes Add, and any other index
		// throws.
		if (index != this.Entries.Count)
			throw new System.NotSupportedException(StringTable.GetLabel(-535439109));

		this.Add(item);
	}

	private protected override void RemoveAt(int index)
	{
		this.bookmark.EnsureTopLevel();

		List<KeyValuePair<GlyphKey, PdfEntry>> keyValues = this.Entries;
		PdfOutlineRoot outlineRoot = this.bookmark.GetOutlineRoot();

		var keyValue = keyValues[index];
		// When the removed key is the outline root's active key, the active key is cleared so it
		// does not point at a removed name.
		if (keyValue.Key.Equals(outlineRoot.ActiveKey))
			outlineRoot.ActiveKey = null;

		var dictionary = this.bookmark.GetOwnerDocument().GetNamedItems();
		dictionary.Remove(keyValue.Key);
		// The dictionary and the cached list change together, then the stored count keeps the list
		// current without a rebuild.
		keyValues.RemoveAt(index);

		this.dictionaryCount = dictionary.GetCount();
	}

	private protected override bool Remove(PdfEntry item)
	{
		int index = this.IndexOf(item);
		if (index >= 0)
		{
			this.RemoveAt(index);
			return true;
		}

		return false;
	}

	private protected override void ClearItems()
	{
		List<KeyValuePair<GlyphKey, PdfEntry>> keyValues = this.Entries;
		// With nothing to remove, EnsureTopLevel and the active-key check are skipped.
		if (keyValues.Count == 0)
			return;

		this.bookmark.EnsureTopLevel();

		PdfOutlineRoot outlineRoot = this.bookmark.GetOutlineRoot();
		var activeKey = outlineRoot.ActiveKey;

		// The active key is cleared only when its registry index equals this level, because names
		// at other levels stay.
		if (activeKey != null
			&& NamedItemRegistry.GetIndex(activeKey) == this.bookmark.GetLevel())
		{
			outlineRoot.ActiveKey = null;
		}

		var dictionary = this.bookmark.GetOwnerDocument().GetNamedItems();
		foreach (var keyValue in keyValues)
		{
			dictionary.Remove(keyValue.Key);
		}

		keyValues.Clear();
		this.dictionaryCount = dictionary.GetCount();
	}

	private protected override int IndexOf(PdfEntry item)
	{
		var keyValues = this.Entries;
		for (int i = 0; i < keyValues.Count; i++)
		{
			// Matching is by reference, so an equal but distinct PdfEntry is not found.
			if (object.ReferenceEquals(keyValues[i].Value, item))
				return i;
		}

		return -1;
	}

	private protected override bool Contains(PdfEntry item)
	{
		return this.IndexOf(item) >= 0;
	}

	private protected override void CopyTo(PdfEntry[] array, int arrayIndex)
	{
		var keyValues = this.Entries;

		ArrayValidator.ValidateCopyTo(array, arrayIndex, keyValues.Count);

		for (int i = 0; i < keyValues.Count; i++)
		{
			array[arrayIndex + i] = keyValues[i].Value;
		}
	}

	/// <summary>
	/// Walks the cached list directly. Anything that rebuilds or changes that list during
	/// enumeration makes the List enumerator throw InvalidOperationException.
	/// </summary>
	public Enumerator2 GetStructEnumerator()
	{
		return new Enumerator2(this.Entries);
	}

	private protected override IEnumerator<PdfEntry> GetEnumerator()
	{
		return this.GetStructEnumerator();
	}

	#endregion

	#endregion

	public struct Enumerator2 : IEnumerator<PdfEntry>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<KeyValuePair<GlyphKey, PdfEntry>>.Enumerator enumerator;

		internal Enumerator2(List<KeyValuePair<GlyphKey, PdfEntry>> memberData)
		{
			this.enumerator = memberData.GetEnumerator();
		}

		public PdfEntry Current
		{
			get
			{
				return this.enumerator.Current.Value;
			}
		}

		public bool MoveNext()
		{
			return this.enumerator.MoveNext();
		}

		public void Dispose()
		{
			this.enumerator.Dispose();
		}

		object System.Collections.IEnumerator.Current
		{
			get
			{
				return ((System.Collections.IEnumerator)this.enumerator).Current;
			}
		}

		void System.Collections.IEnumerator.Reset()
		{
			((System.Collections.IEnumerator)this.enumerator).Reset();
		}
	}
}
