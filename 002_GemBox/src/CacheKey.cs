/*
 * A value-type key pairs an optional absolute base URI with a text that may hold a comma-separated
 * list of items. NextItem finds items on demand and treats a doubled comma as part of an item.
 * CountItems caches a count capped at 32, and EnsureItemsParsed fills the items array through
 * FontLoader.SplitItems. The items field also tags the key: null means unparsed text,
 * SingleItemMarker one canonical item, and EmptyListMarker a key compared only by text and base
 * URI. Equality and hashing otherwise work item by item, so keys whose texts differ can still be
 * equal.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal struct CacheKey : IEquatable<CacheKey> {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Uri baseUri;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string text;

	/// <summary>
	/// -1 means the text has not been counted yet; CountItems replaces it with the real count.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int itemCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CacheKey[] items;

	private CacheKey(Uri baseUri, string text, CacheKey[] items) {
		this.baseUri = baseUri;
		this.text = text;
		// Both markers are zero-length arrays, so marked keys get a count of 0 and CountItems
		// never scans their text.
		itemCount = items != null ? items.Length : -1;
		this.items = items;
	}

	/// <summary>
	/// The two markers are told apart by reference, not by contents, so each must stay a separate
	/// instance.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly CacheKey[] SingleItemMarker = new CacheKey[0];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly CacheKey[] EmptyListMarker = new CacheKey[0];

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly CacheKey Empty = new CacheKey(null, string.Empty, EmptyListMarker);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly CacheKey Null = new CacheKey(null, null, SingleItemMarker);

	public readonly Uri GetBaseUri() => baseUri;

	public readonly string GetValueText() => text;

	public static CacheKey Create(Uri baseUri, string text) {

		// A null base URI is allowed; a relative one is rejected.
		if (baseUri != null && !baseUri.IsAbsoluteUri)
			throw new ArgumentException(ResourceStrings.ResolveString(1898287032), ResourceStrings.ResolveString(1898189731));

		Guard.ThrowIfNull(text, ResourceStrings.ResolveString(1898189782));
		return new CacheKey(baseUri, text, null);
	}

	internal static CacheKey CreateFromParts(Uri baseUri, string text, string uriText)
		=> new CacheKey(baseUri, PackUriHelpers.CombineWithPrefix(text, uriText), null);

	internal static CacheKey CreateFromUri(Uri baseUri, string text) {
		string uriText = PackUriHelpers.TakeUriString(ref baseUri);
		return CreateFromParts(baseUri, text, uriText);
	}

	internal static CacheKey CloneValue(CacheKey key) => CreateFromUri(key.GetBaseUri(), key.GetValueText());

	internal static CacheKey CreateEmptyList(Uri baseUri, string text) => new CacheKey(baseUri, text, EmptyListMarker);

	private static CacheKey CreateItem(Uri baseUri, string text, int start, int length) {

		// NextItem only lets a comma into an item as part of a doubled comma. Such an item is
		// copied out and rewritten, so start and length are reset to cover the new string.
		if (text.IndexOf(',', start, length) >= 0) {
			text = text.Substring(start, length).Replace(ResourceStrings.ResolveString(1898286155), ResourceStrings.ResolveString(1898437281));
			start = 0;
			length = text.Length;
		}
		return new CacheKey(baseUri, Canonicalize(text, start, length), SingleItemMarker);
	}

	internal static CacheKey ResolveRelative(CacheKey key, object context) {

		Uri keyBaseUri = key.GetBaseUri();

		// SplitFragment reports false when nothing follows the '#', and the method then returns
		// Empty.
		if (SplitFragment(key.GetValueText(), out var location, out var fragment)) {

			Uri resolvedUri = null;
			string partName = null;

			bool resolved = false;
			// The location is accepted as a part name, an absolute file URI, a URI relative to a
			// pack base URI, or one specific text against an EmbeddedUri base.
			if (location == null || PackUriHelpers.IsValidPartUri(location)) {
				partName = location;
				resolved = true;
			} else if (Uri.TryCreate(location, UriKind.Absolute, out resolvedUri)) {
				resolved = PackUriHelpers.IsFileUri(resolvedUri);
			} else if (keyBaseUri != null) {
				if (PackUriHelpers.IsPackUri(keyBaseUri)) {
					resolved = Uri.TryCreate(keyBaseUri, location, out resolvedUri);
				} else if (keyBaseUri is EmbeddedUri && location == ResourceStrings.ResolveString(1898286168)) {
					resolvedUri = keyBaseUri;
					resolved = true;
				}
			}

			if (resolved) {
				string familyName = Uri.UnescapeDataString(fragment);
				// A part name wins over resolvedUri. The result is tagged as an empty list, so it
				// compares by family name and URI alone.
				return new CacheKey(partName != null ? new Uri(partName, UriKind.Relative) : resolvedUri, familyName, EmptyListMarker);
			}
		}

		return Empty;
	}

	internal static CacheKey[] SplitList(CacheKey key, int count) {

		var result = new CacheKey[count];

		// position carries over between calls, so each NextItem call resumes just past the
		// previous item.
		for (int start, length, i = 0, position = 0; i < count; i++) {
			position = NextItem(key.GetValueText(), position, out start, out length);
			result[i] = FontLoader.GetCanonical(CreateItem(key.GetBaseUri(), key.GetValueText(), start, length));
		}

		return result;
	}

	internal bool IsNullValue() => GetValueText() == null;

	internal bool IsEmptyList() => items == EmptyListMarker;

	internal bool HasText() => GetValueText().Length > 0;

	internal int CountItems() {

		if (itemCount < 0) {

			int count = 0;

			// NextItem returns -1 once no item is left, which ends the loop; a found item always
			// yields a positive position.
			for (int start = 0, position = 0; (position = NextItem(GetValueText(), position, out start, out var length)) > 0; ) {

				if (++count == 32)
					break;
			}

			itemCount = count;
		}

		return itemCount;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[IndexerName("Item")]
	internal CacheKey this[int index] {
		get {

			// Without parsed items, the text is rescanned from its start up to the wanted index on
			// every access.
			if (items != null)
				return this.items[index];

			int start = -1, length = 0;
			for (int position = 0, i = 0; i <= index; i++) {
				position = NextItem(this.GetValueText(), position, out start, out length);
			}

			return FontLoader.GetCanonical(CreateItem(this.GetBaseUri(), this.GetValueText(), start, length));
		}
	}

	internal void EnsureItemsParsed() {

		if (this.items != null)
			return;

		int count = this.CountItems();
		if (count == 0)
			return;

		this.items = FontLoader.SplitItems(this, count);
	}

	internal bool IsEqualTo(ref CacheKey other) {

		if (this.IsEmptyList()) {
			return other.IsEmptyList() && this.GetValueText() == other.GetValueText() && this.GetBaseUri() == other.GetBaseUri();
		} else {
			if (other.IsEmptyList())
				return false;

			if (this.GetValueText() == other.GetValueText() && this.GetBaseUri() == other.GetBaseUri())
				return true;

			// A single item whose text and URI differ cannot match, so it is not split further.
			if (this.items == SingleItemMarker || other.items == SingleItemMarker)
				return false;

			int count = this.CountItems();
			if (other.CountItems() != count)
				return false;

			// EnsureItemsParsed is needed on both keys before the arrays are indexed item by item.
			if (count != 0) {

				this.EnsureItemsParsed();
				other.EnsureItemsParsed();

				for (int i = 0; i < count; i++) {
					if (!this.items[i].IsEqualTo(ref other.items[i]))
						return false;
				}
			}

			return true;
		}
	}

	public bool Equals(CacheKey other) => IsEqualTo(ref other);

	public override bool Equals(object obj) => obj is CacheKey key ? IsEqualTo(ref key) : false;

	public override int GetHashCode() {

		// Empty-list keys hash their text and URI, matching the fields IsEqualTo compares for
		// them.
		if (this.IsEmptyList()) {

			if (this.GetBaseUri() == null)
				return GetValueText().GetHashCode();
			else
				return HashHelper2.Finish((HashHelper2.Scramble(GetBaseUri().GetHashCode())) + GetValueText().GetHashCode());

		} else {

			// Other keys hash only their items, so keys that are equal item by item get the same
			// hash.
			int hash = 1;

			if (CountItems() != 0) {

				this.EnsureItemsParsed();

				for (int i = 0; i < this.items.Length; i++)
					hash = HashHelper2.Scramble(hash) + this.items[i].GetHashCode();
			}

			return HashHelper2.Finish(hash);
		}
	}

	public override string ToString() => string.Format(null, ResourceStrings.ResolveString(1898189767), this.GetBaseUri(), this.GetValueText(), this.IsEmptyList());

	/// <summary>
	/// For "a, b,,c", the first call gives start 0 and length 1 and returns 2. The second skips the
	/// space and reads "b,,c" (start 3, length 4), returning 8. The third returns -1. A '\0' also
	/// ends an item.
	/// </summary>
	private static int NextItem(string value, int position, out int start, out int length) {

		int textLength = value.Length;

		while (position < textLength) {

			while (position < textLength && char.IsWhiteSpace(value[position])) {
				position++;
			}

			int itemStart = position;
			while (position < textLength) {
				if (value[position] == ',') {

					if (position + 1 >= textLength || value[position + 1] != ',')
						break;

					position += 2;

				} else if (value[position] == '\0') {
					break;
				} else {
					position++;
				}
			}

			int itemEnd = position;
			while (itemEnd > itemStart && char.IsWhiteSpace(value[itemEnd - 1]))
				itemEnd--;

			if (itemStart < itemEnd) {
				start = itemStart;
				length = itemEnd - itemStart;
				return position + 1;
			}

			// An item that is empty after trimming, as between ", ,", is skipped by stepping past
			// its separator.
			position++;
		}

		start = value.Length;
		length = 0;
		return -1;
	}

	/// <summary>
	/// For "file.ttf#Arial" the location is kept as written and only "#Arial" is upper-cased,
	/// giving "file.ttf#ARIAL". Without a '#', a fixed prefix is put before the upper-cased item. A
	/// trailing '#' or an empty item yields that prefix alone.
	/// </summary>
	private static string Canonicalize(string value, int start, int length) {

		if (length == 0)
			return ResourceStrings.ResolveString(1898374950);

		int hashIndex = value.IndexOf('#', start, length);
		if (hashIndex < 0)
			return ResourceStrings.ResolveString(1898374950) + value.Substring(start, length).ToUpperInvariant();

		if (hashIndex + 1 == start + length)
			return ResourceStrings.ResolveString(1898374950);

		if (hashIndex == start)
			return value.Substring(start, length).ToUpperInvariant();

		return value.Substring(start, hashIndex - start) + value.Substring(hashIndex, (start + length) - hashIndex).ToUpperInvariant();
	}

	private static bool SplitFragment(string value, out string location, out string fragment) {

		int fragmentStart;

		// A leading '#' means there is no location, so location stays null and the fragment starts
		// at index 1.
		if (value[0] == '#') {
			location = null;
			fragmentStart = 1;
		} else {
			int hashIndex = value.IndexOf('#');
			location = value.Substring(0, hashIndex);
			fragmentStart = hashIndex + 1;
		}

		if (fragmentStart < value.Length) {
			fragment = value.Substring(fragmentStart);
			return true;
		}

		fragment = null;
		return false;
	}
}
