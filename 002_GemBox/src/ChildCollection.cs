/*
 * Keeps the FaceSource faces of one FontSelectionBase and ties each face to it through SetOwner,
 * so membership is decided by owner rather than by scanning the list. Edits go through the owner's
 * EnsureEditable and reject faces that are null, already owned or whose key another face already
 * uses. Lookups pick a face by key, by name or by supported code, and can fall back to a lazily
 * built fallback face. The default face is cached, and that cache is dropped whenever a face is
 * attached or detached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<FaceSource>))]
sealed class ChildCollection : IList<FaceSource>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly FontSelectionBase owner;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly IList<FaceSource> list;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FaceSource defaultItem;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FaceSource fallbackItem;

	/// <summary>
	/// Claims every face already in the list, so Contains and IndexOf work for them from the start.
	/// </summary>
	internal ChildCollection(FontSelectionBase owner, IList<FaceSource> list)
	{
		this.owner = owner;
		this.list = list;

		for (int i = 0; i < this.list.Count; ++i)
			this.list[i].SetOwner(this.owner);
	}

	#region IList & ICollection

	public bool IsReadOnly => this.owner.GetSource().IsReadOnly();

	public int Count => this.list.Count;

	public FaceSource this[int index]
	{
		get => this.list[index];
		set
		{
			this.ValidateForModification();
			// Validation runs before the old face is detached, so a rejected value leaves the slot
			// and its owner unchanged. Passing index lets the new face reuse the key of the face
			// it replaces.
			this.ValidateObject(value, index);
			this.SetOwnerToNull(this.list[index]);

			this.list[index] = value;
			this.SetOwner(value);
		}
	}

	/// <summary>
	/// Owner identity decides membership, so null, or a face owned by another collection, is
	/// reported absent without looking at the list.
	/// </summary>
	public bool Contains(FaceSource item) =>
		item?.GetOwner() == this.owner;
	
	public int IndexOf(FaceSource item)
	{
		if (!this.Contains(item))
			return -1;

		// Lookup by key.
		return this.IndexOfCode(item.GetKey());
	}

	public void Insert(int index, FaceSource item)
	{
		this.ValidateForModification();
		this.ValidateObject(item, -1);

		this.list.Insert(index, item);
		this.SetOwner(item);
	}

	public void Add(FaceSource item) => this.Insert(this.Count, item);

	public void RemoveAt(int index)
	{
		this.ValidateForModification();
		this.SetOwnerToNull(this.list[index]);

		this.list.RemoveAt(index);
	}

	public bool Remove(FaceSource item)
	{
		var index = this.IndexOf(item);
		if (index >= 0)
		{
			this.RemoveAt(index);
			return true;
		}

		return false;
	}

	public void Clear()
	{
		this.ValidateForModification();

		// Before clearing, set owners to null.
		for (int i = 0; i < this.list.Count; ++i)
			this.SetOwnerToNull(this.list[i]);

		this.list.Clear();
	}

	public void CopyTo(FaceSource[] array, int arrayIndex) =>
		this.list.CopyTo(array, arrayIndex);

	public IEnumerator<FaceSource> GetEnumerator() => this.list.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
	
	#endregion

	/// <summary>
	/// Builds the fallback face on first use and keeps it. Only a fallback owner may have one; any
	/// other owner gets InvalidOperationException.
	/// </summary>
	private FaceSource GetFallback()
	{
		var fallback = this.fallbackItem;
		if (fallback == null)
		{
			if (!this.owner.IsFallback())
				throw new InvalidOperationException();

			fallback = this.fallbackItem = CreateFallback(this.owner);
		}

		return fallback;
	}

	/// <summary>
	/// An empty key asks Search for the first or nearest face. When Search reports the result as
	/// not cacheable, it is returned without being stored, so the next call searches again.
	/// </summary>
	internal FaceSource GetDefault()
	{
		if (this.defaultItem == null)
		{
			var item = this.Search(FontKey2.Empty, out bool cacheable, -1);
			if (!cacheable)
				return item;

			this.defaultItem = item ?? this.GetFallback();
		}

		return this.defaultItem;
	}

	/// <summary>
	/// The first pass looks for an exact, case-insensitive match on any localized name. The second
	/// pass drops trailing words: "ARIAL BOLD ITALIC" tries "ARIAL BOLD" and then "ARIAL", and
	/// returns the first face that matches, or null.
	/// </summary>
	internal FaceSource FindByName(string name)
	{
		name = name.ToUpperInvariant();

		foreach (var item in this)
		{
			IEnumerable<KeyValuePair<CultureInfo, string>> names = item.LocalizedNames;
			if (names != null)
			{
				foreach (var pair in names)
				{
					if (name.Equals(pair.Value, StringComparison.OrdinalIgnoreCase))
						return item;
				}
			}
		}

		var itemsByName = new Dictionary<string, FaceSource>();
		foreach (var item in this)
		{
			IEnumerable<KeyValuePair<CultureInfo, string>> names = item.LocalizedNames;
			if (names != null)
			{
				foreach (var pair in names)
					itemsByName.TryAdd(pair.Value.ToUpperInvariant(), item);
			}
		}

		// Drop trailing words until a known name remains.
		for (int spaceIndex = name.LastIndexOf(' '); spaceIndex > 0; spaceIndex = name.LastIndexOf(' '))
		{
			name = name.Substring(0, spaceIndex);
			if (itemsByName.TryGetValue(name, out var match))
				return match;
		}

		return null;
	}

	internal FaceSource FindByCode(FontKey2 key)
	{
		if (!key.IsEmpty())
			return this.Search(key, out _, -1);

		return this.GetDefault();
	}

	private static CidFont CreateFallback(FontSelectionBase owner)
	{
		var font = new CidFont(FontKey2.Empty, 1d, 0.671875, -0.15625, 0.078125, 0.3125, 0.078125, null, DefaultValues.FallbackFontName, null);
		font.SetOwner(owner);
		return font;
	}

	/// <summary>
	/// Returns the face for key that supports code; a negative code means any face qualifies.
	/// cacheable becomes false only in the delegated branch below, and only when the owner's
	/// families list is editable.
	/// </summary>
	internal FaceSource Search(FontKey2 key, out bool cacheable, int code)
	{
		cacheable = true;

		// On a read-only list, an exact key hit is returned at once if it supports code. Otherwise
		// the nearest-match scan below still runs.
		if (this.IsReadOnly && ListSearch.TryFind(this.list, key, out int foundIndex))
		{
			var found = this.list[foundIndex];
			if (code < 0 || found.Supports(code))
				return found;
		}

		if (this.list.Count > 0)
		{
			int index;
			FaceSource best;
			if (code < 0)
			{
				index = 0;
				best = this.list[0];
			}
			else
			{
				best = null;
				for (index = 0; index < this.list.Count; index++)
				{
					var candidate = this.list[index];
					if (candidate.Supports(code))
					{
						best = candidate;
						break;
					}
				}

				if (best == null)
					return null;
			}

			// A later face replaces best when its key vector IsLeftOf the current best relative to
			// the requested key, and, for a non-negative code, when it also supports that code.
			var target = key.ToVector();
			var bestVector = best.GetKey().ToVector();
			for (index++; index < this.list.Count; index++)
			{
				var candidate = this.list[index];
				var vector = candidate.GetKey().ToVector();
				if (vector.IsLeftOf(bestVector, target))
				{
					if (code < 0 || candidate.Supports(code))
					{
						best = candidate;
						bestVector = vector;
					}
				}
			}

			return best;
		}

		// With no faces of its own and a single unresolved family, the search is forwarded to the
		// faces of the family that ResolveFallback returns.
		if (this.owner.GetFamilies().Count == 1 && this.owner.GetFamilies()[0].IsUnresolved())
		{
			cacheable = this.owner.GetFamilies().IsReadOnly;
			return ((CustomFontFamily)this.owner).ResolveFallback().GetFaces().Search(key, out _, code);
		}

		return null;
	}

	/// <summary>
	/// Returns the position of the face with exactly this key, or -1. Read-only lists use
	/// ListSearch.TryFind; editable ones use a linear Equals scan.
	/// </summary>
	internal int IndexOfCode(FontKey2 key)
	{
		if (this.IsReadOnly)
		{
			if (!ListSearch.TryFind(this.list, key, out int index))
				return -1;

			return index;
		}

		for (int i = 0; i < this.list.Count; ++i)
		{
			if (this.list[i].GetKey().Equals(key))
				return i;
		}

		return -1;
	}

	private void ValidateForModification() => this.owner.EnsureEditable();

	private void ValidateObject(FaceSource item, int index)
	{
		// A face that already has an owner is refused, so a face owned elsewhere cannot be added
		// here. A key already used at a position other than index is also refused.
		Guard.ThrowIfNull(item, ResourceStrings.ResolveString(1898425893));

		if (item.GetOwner() != null)
			throw new ArgumentException();

		int existingIndex = this.IndexOfCode(item.GetKey());
		if (existingIndex >= 0 && existingIndex != index)
			throw new ArgumentException(ResourceStrings.ResolveString(1898192581));
	}

	private void SetOwnerToNull(FaceSource item)
	{
		item.SetOwner(null);
		// Any change of membership may change which face is the default, so the cached default is
		// dropped.
		this.defaultItem = null;
	}

	private void SetOwner(FaceSource item)
	{
		item.SetOwner(this.owner);
		this.defaultItem = null;
	}

	/// <summary>
	/// Clears the cache of each face and of the fallback face; the cached default face itself is
	/// kept.
	/// </summary>
	internal void ClearCaches()
	{
		for (int i = 0; i < this.list.Count; ++i)
			this.list[i].ClearCache();

		this.fallbackItem?.ClearCache();
	}
}
