/*
 * Presents the entries of a document-wide entry map that belong to one owner index as a
 * collection, without storage of its own. CurrentEntries filters the map by the context's owner
 * index and rebuilds that filtered list whenever the map's version differs from the one last seen.
 * When the context is detached it returns an empty list. Mutations check editability, change the
 * map, mirror the change in the local list and then copy the map's version, so the next read does
 * not refilter. Node creation, list adapters and setting by position are unsupported, and
 * inserting is allowed only at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class PageCacheCollection : EntryCollectionBase<CacheEntry2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly CacheContext context;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly List<KeyValuePair<ByteSequence, CacheEntry2>> entries = [];
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int version = -1;

	internal PageCacheCollection(CacheContext context) : base(null!) => this.context = context;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	List<KeyValuePair<ByteSequence, CacheEntry2>> CurrentEntries
	{
		get
		{
			if (context.IsAttached())
			{
				var map = context.GetDocument().GetEntryMap();
				// Any change to the map, even for another owner, triggers a full refilter here.
				if (version != map.GetVersion())
				{
					entries.Clear();

					int ownerIndex = context.GetOwnerIndex();
					foreach (var pair in map)
						if (EntryMap.GetOwnerIndex(pair.Key) == ownerIndex)
							entries.Add(pair);

					version = map.GetVersion();
				}
			}
			else
			{
				entries.Clear();
				version = -1;
			}

			return entries;
		}
	}

	internal override DataSource2? Source => null;

	internal override PdfArray CreateDataNode() => throw new NotSupportedException();

	internal override ElementNode CreateChildNode() => throw new NotSupportedException();

	internal override ListAdapterBase CreateListAdapter() => throw new NotSupportedException();

	internal override bool IsSourceLinked() => false;

	private protected override bool IsSharedElement() => false;

	private protected override bool IsEmptyOwner() => false;

	private protected override object GetOwnerKey() => null!;

	private protected override int GetCapacity() => throw new NotSupportedException();

	private protected override int ComputeCount() => CurrentEntries.Count;

	/// <summary>
	/// Stores the new entry under a key made from the name and owner index. No duplicate check is
	/// made, and the local list is refreshed later by CurrentEntries.
	/// </summary>
	public CacheEntry2 CreateEntry(string name)
	{
		context.CheckEditable();

		var entry = CacheEntry2.Create(name);
		entry.Initialize();

		ByteSequence key = EntryMap.CreateKey(name, context.GetOwnerIndex());
		context.GetDocument().GetEntryMap().Set(key, entry);
		return entry;
	}

	public CacheEntry2 GetOrCreateEntry(string name)
	{
		context.CheckEditable();

		var map = context.GetDocument().GetEntryMap();
		// Lookup or creation is delegated to CacheEntry2.GetOrCreate, which also returns the key.
		// That key is then written back into the map.
		var entry = CacheEntry2.GetOrCreate(name, map, false, context.GetOwnerIndex(), out var key);
		map.Set(key, entry);
		return entry;
	}

	private protected override CacheEntry2 FindEntry(Operand operand) => throw new NotSupportedException();

	private protected override Operand GetEntryKey(CacheEntry2 entry) => throw new NotSupportedException();

	private protected override CacheEntry2 GetEntryAt(int index) => CurrentEntries[index].Value;

	private protected override void SetEntryAt(int index, CacheEntry2 entry) => throw new NotSupportedException(ResourceStrings.GetString(-1864713992));

	private protected override void AddEntry(CacheEntry2 entry)
	{
		ArgumentValidator.NotNull(entry, ResourceStrings.GetString(-1865392708));

		context.CheckEditable();

		var map = context.GetDocument().GetEntryMap();

		// Rejects an entry already in the map under any key, not just this owner's.
		if (map.TryGetKey(entry, out _))
			throw new ArgumentException(StringFormatter.Format(ResourceStrings.GetString(-1864739471), entry.GetName()), ResourceStrings.GetString(-1864739397));

		var pair = new KeyValuePair<ByteSequence, CacheEntry2>(EntryMap.CreateKey(entry.GetName(), context.GetOwnerIndex()), entry);
		// Read before map.Add so the list is current, then both get the pair and the version is
		// synced to skip a rebuild.
		var current = CurrentEntries;
		map.Add(pair);
		current.Add(pair);
		version = map.GetVersion();
	}

	private protected override void InsertEntry(int index, CacheEntry2 entry)
	{
		// Only appending at the end is allowed; any other index throws.
		if (index != CurrentEntries.Count)
			throw new NotSupportedException(ResourceStrings.GetString(-1864713992));

		AddEntry(entry);
	}

	private protected override void RemoveEntryAt(int index)
	{
		context.CheckEditable();

		var current = CurrentEntries;
		var session = context.GetSession();

		var pair = current[index];
		// The session's current key is cleared when it points at the removed entry, before the map
		// loses that key.
		if (pair.Key.Equals((object?)session.CurrentKey))
			session.CurrentKey = null;

		var map = context.GetDocument().GetEntryMap();
		map.Remove(pair.Key);

		current.RemoveAt(index);
		version = map.GetVersion();
	}

	private protected override bool RemoveEntry(CacheEntry2 entry)
	{
		int index = IndexOfEntry(entry);

		if (index >= 0)
		{
			RemoveEntryAt(index);
			return true;
		}

		return false;
	}

	private protected override void ClearEntries()
	{
		var current = CurrentEntries;
		// An empty collection returns here, before the editability check.
		if (current.Count == 0)
			return;

		context.CheckEditable();

		var session = context.GetSession();

		ByteSequence? currentKey = session.CurrentKey;
		// The current key is cleared when it belongs to this owner, even if no listed entry
		// matches it.
		if (currentKey != null && EntryMap.GetOwnerIndex(currentKey) == context.GetOwnerIndex())
			session.CurrentKey = null;

		var map = context.GetDocument().GetEntryMap();

		for (int i = 0; i < current.Count; i++)
			map.Remove(current[i].Key);

		current.Clear();
		version = map.GetVersion();
	}

	private protected override int IndexOfEntry(CacheEntry2 entry)
	{
		var current = CurrentEntries;

		// Matches by reference, not by name.
		for (int i = 0; i < current.Count; i++)
			if (ReferenceEquals(current[i].Value, entry))
				return i;

		return -1;
	}

	private protected override bool ContainsEntry(CacheEntry2 entry) => IndexOfEntry(entry) >= 0;

	private protected override void CopyEntriesTo(CacheEntry2[] array, int arrayIndex)
	{
		var current = CurrentEntries;

		ArrayGuard.CheckCopyTo(array, arrayIndex, current.Count);

		for (int i = 0; i < current.Count; i++)
			array[arrayIndex + i] = current[i].Value;
	}

	/// <summary>
	/// Enumerates the filtered list as it stands. The List enumerator throws if that list is
	/// changed by a mutation or refilter during enumeration.
	/// </summary>
	public CacheEntryEnumerator GetEntryEnumerator() => new(CurrentEntries);

	private protected override IEnumerator<CacheEntry2> GetEnumeratorCore() => GetEntryEnumerator();

	public struct CacheEntryEnumerator : IEnumerator<CacheEntry2>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		List<KeyValuePair<ByteSequence, CacheEntry2>>.Enumerator inner;

		internal CacheEntryEnumerator(List<KeyValuePair<ByteSequence, CacheEntry2>> list) => inner = list.GetEnumerator();

		public CacheEntry2 Current => inner.Current.Value;

		public bool MoveNext() => inner.MoveNext();

		public void Dispose() => inner.Dispose();

		object System.Collections.IEnumerator.Current => Current;

		void System.Collections.IEnumerator.Reset() => ((System.Collections.IEnumerator)inner).Reset();
	}
}
