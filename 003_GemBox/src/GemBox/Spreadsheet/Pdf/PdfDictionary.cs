/*
 * Exposes a nested PdfDictionary2 stored under DictionaryKey as a collection of name/value pairs.
 * Native values are converted to FormattedValue on the way out and back on the way in. The nested
 * dictionary is looked up lazily and cached. The cache also remembers when the dictionary is
 * absent, so most reads of a missing dictionary return empty results without creating anything. A
 * write creates the dictionary and stores it as an indirect object. Removing the last entry, or
 * clearing, drops it from the storage again. Index-based members walk the native enumerator in
 * order, and only appending by index is supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet.Pdf;

internal sealed class PdfDictionary : CollectionBase<KeyValuePair<PdfName, FormattedValue>>
{
	/// <summary>
	/// Yields a new pair from each NamedValue2 as Current is read. A null dictionary falls back to
	/// PdfDictionary2.aqzn before araw is called.
	/// </summary>
	public struct PdfDictionaryEnumerator : System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<PdfName, FormattedValue>>, System.Collections.IEnumerator, System.IDisposable
	{
		private PdfDictionary2.NativeEntryEnumerator entryEnumerator;

		internal PdfDictionaryEnumerator(PdfDictionary2 dictionary)
		{
			entryEnumerator = (dictionary ?? PdfDictionary2.aqzn).araw();
		}

		public KeyValuePair<PdfName, FormattedValue> Current
		{
			get
			{
				NamedValue2 entry = entryEnumerator.Current;
				return new KeyValuePair<PdfName, FormattedValue>(entry.GetName(), FormattedValue.FromValue(entry.GetValue()));
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object System.Collections.IEnumerator.Current => Current;

		public bool MoveNext()
		{
			return entryEnumerator.MoveNext();
		}

		/// <summary>
		/// Does nothing, since nothing is held that needs releasing.
		/// </summary>
		public void Dispose()
		{
		}

		void System.Collections.IEnumerator.Reset()
		{
			((IEnumerator)entryEnumerator).Reset();
		}
	}

	private readonly PdfDictionary2 dictionaryStorage;

	private static readonly ValueDescriptor DictionaryKey;

	/// <summary>
	/// A default Optional means the lookup has not run yet. After the lookup, the cached value may
	/// be null.
	/// </summary>
	private Optional<PdfDictionary2> cachedDictionary;

	internal PdfDictionary(PdfDictionary2 storage)
		: base(null)
	{
		dictionaryStorage = storage;
	}

	static PdfDictionary()
	{
		DictionaryKey = new ValueDescriptor(StringTable.GetLabel(-535360735), ObjectType.Dictionary, 111, PdfVersion.PDF_1_7, PdfRequirement.Optional);
	}

	private PdfDictionary2 GetDictionary()
	{
		// Only the first call, or the first after RemoveDictionary, reads the storage. Later calls
		// return the cached value, even when it is null.
		if (!cachedDictionary.GetHasValue())
		{
			PdfDictionary2 dictionary = (PdfDictionary2)dictionaryStorage.aray(DictionaryKey);
			// The reserved key is removed, inside czff's token, before the dictionary is cached.
			// Callers therefore never see that key.
			if (dictionary != null && dictionary.ContainsKey(PdfDictionary2.aqzo.aapn()))
			{
				using (ICollectionItem.ReadLockToken readLock = dictionary.czff())
				{
					bool _ = dictionary.Remove(PdfDictionary2.aqzo.aapn());
				}
			}
			cachedDictionary = dictionary;
		}
		return cachedDictionary.GetValue();
	}

	private PdfDictionary2 GetOrCreateDictionary()
	{
		PdfDictionary2 dictionary = GetDictionary();
		if (dictionary == null)
		{
			// The new dictionary is cached before it is stored, so the next GetDictionary returns
			// it without a lookup.
			dictionary = PdfDictionary2.araa(1);
			cachedDictionary = dictionary;
			dictionaryStorage.araz(DictionaryKey, PdfIndirectObject.Create(dictionary));
		}
		return dictionary;
	}

	private void RemoveDictionary()
	{
		// Resets the cache so the next read looks up the storage again, then removes the entry.
		cachedDictionary = default(Optional<PdfDictionary2>);
		bool _ = dictionaryStorage.Remove(DictionaryKey.aapn());
	}

	[SpecialName]
	internal override PdfDictionary2 GetNativeDictionary()
	{
		return GetDictionary();
	}

	internal override ObjectCollectionBase Source
	{
		get
		{
			return GetDictionary();
		}
	}

	[SpecialName]
	internal override PdfArray2 GetUnsupportedCollection()
	{
		throw new NotSupportedException();
	}

	[SpecialName]
	internal override IEditable GetUnsupportedSet()
	{
		throw new NotSupportedException();
	}

	[SpecialName]
	internal override IValueReference GetUnsupportedKeys()
	{
		throw new NotSupportedException();
	}

	[SpecialName]
	internal override bool IsReadOnly()
	{
		// With no dictionary, these report not read-only, a count of 0 and a null sync root.
		return GetDictionary()?.IsReadOnly ?? false;
	}

	[SpecialName]
	private protected override bool IsReadOnlyInternal()
	{
		return GetDictionary()?.IsReadOnly ?? false;
	}

	[SpecialName]
	private protected override bool IsSynchronized()
	{
		return ((ICollection)GetDictionary())?.IsSynchronized ?? false;
	}

	[SpecialName]
	private protected override object SyncRoot()
	{
		return ((ICollection)GetDictionary())?.SyncRoot;
	}

	[SpecialName]
	private protected override int Count()
	{
		return GetDictionary()?.czew() ?? 0;
	}

	[SpecialName]
	private protected override int GetCount()
	{
		return GetEntryCount();
	}

	private int GetEntryCount()
	{
		return GetDictionary()?.Count ?? 0;
	}

	public void AddEntry(PdfName key, FormattedValue value)
	{
		// Rejects the same reserved key that loading strips out.
		if (PdfDictionary2.aqzo.aapn().Equals(key))
		{
			throw new ArgumentException(StringTable.GetLabel(-535542420));
		}
		GetOrCreateDictionary().Add(key, value.ToDataObject());
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[IndexerName("Item")]
	public FormattedValue this[PdfName key]
	{
		get
		{
			PdfDictionary2 dictionary = GetDictionary();
			Value2 rawValue;
			// A missing dictionary or key returns a default FormattedValue instead of throwing.
			if (dictionary == null || !dictionary.TryGetValue(key, out rawValue))
			{
				return default(FormattedValue);
			}
			return FormattedValue.FromValue(rawValue);
		}
		set
		{
			if (PdfDictionary2.aqzo.aapn().Equals(key))
			{
				throw new ArgumentException(StringTable.GetLabel(-535542420));
			}
			// The setter creates the nested dictionary if needed, then stores the converted value
			// under the key.
			GetOrCreateDictionary()[key] = value.ToDataObject();
		}
	}

	public bool TryGetEntry(PdfName key, out FormattedValue value)
	{
		PdfDictionary2 dictionary = GetDictionary();
		Value2 rawValue;
		if (dictionary != null && dictionary.TryGetValue(key, out rawValue))
		{
			value = FormattedValue.FromValue(rawValue);
			return true;
		}
		value = default(FormattedValue);
		return false;
	}

	public bool HasKey(PdfName key)
	{
		return GetDictionary()?.ContainsKey(key) ?? false;
	}

	public bool RemoveEntry(PdfName key)
	{
		PdfDictionary2 dictionary = GetDictionary();
		if (dictionary != null && dictionary.Remove(key))
		{
			// Removing the last entry deletes the whole nested dictionary from the storage.
			if (dictionary.Count == 0)
			{
				RemoveDictionary();
			}
			return true;
		}
		return false;
	}

	private protected override KeyValuePair<PdfName, FormattedValue> CreateEntry(Value2 value)
	{
		throw new NotSupportedException();
	}

	private protected override Value2 ToNativeValue(KeyValuePair<PdfName, FormattedValue> entry)
	{
		throw new NotSupportedException();
	}

	private protected override KeyValuePair<PdfName, FormattedValue> GetEntryAt(int index)
	{
		// Out-of-range indexes throw and give the valid range 0 to count - 1. A valid index is
		// found by a linear walk.
		if (index < 0 || index >= GetEntryCount())
		{
			throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535542577), index, FormatHelper.FormatRange(0, GetEntryCount() - 1));
		}
		int position = 0;
		PdfDictionary2.NativeEntryEnumerator enumerator = GetDictionary().araw();
		while (enumerator.MoveNext())
		{
			if (position != index)
			{
				position++;
				continue;
			}
			NamedValue2 current = enumerator.Current;
			return new KeyValuePair<PdfName, FormattedValue>(current.GetName(), FormattedValue.FromValue(current.GetValue()));
		}
		return default(KeyValuePair<PdfName, FormattedValue>);
	}

	private protected override void SetEntryAt(int index, KeyValuePair<PdfName, FormattedValue> entry)
	{
		// Always throws, so entries cannot be replaced by index.
		throw new NotSupportedException(StringTable.GetLabel(-535439109));
	}

	private protected override void AddPair(KeyValuePair<PdfName, FormattedValue> entry)
	{
		GetOrCreateDictionary().Add(entry.Key, entry.Value.ToDataObject());
	}

	private protected override void InsertEntryAt(int index, KeyValuePair<PdfName, FormattedValue> entry)
	{
		// Only appending is allowed. With three entries, index 3 adds a pair and index 1 throws.
		if (index != GetEntryCount())
		{
			throw new NotSupportedException(StringTable.GetLabel(-535439109));
		}
		AddPair(entry);
	}

	private protected override void RemoveEntryAt(int index)
	{
		// GetEntryAt checks the index first, so a bad index throws before anything is removed.
		KeyValuePair<PdfName, FormattedValue> keyValuePair = GetEntryAt(index);
		PdfDictionary2 dictionary = GetDictionary();
		bool _ = dictionary.Remove(keyValuePair.Key);
		if (dictionary.Count == 0)
		{
			RemoveDictionary();
		}
	}

	private protected override bool RemovePair(KeyValuePair<PdfName, FormattedValue> entry)
	{
		PdfDictionary2 dictionary = GetDictionary();
		Value2 rawValue;
		// Removes only when the key exists and its converted value compares equal with == to the
		// given value.
		if (dictionary != null && dictionary.TryGetValue(entry.Key, out rawValue) && FormattedValue.FromValue(rawValue) == entry.Value)
		{
			bool _ = dictionary.Remove(entry.Key);
			if (dictionary.Count == 0)
			{
				RemoveDictionary();
			}
			return true;
		}
		return false;
	}

	private protected override void __ne827d694cafa644b92a8572c()
	{
		// Clearing drops the nested dictionary entirely.
		RemoveDictionary();
	}

	private protected override int IndexOfEntry(KeyValuePair<PdfName, FormattedValue> entry)
	{
		// Returns early so an empty or absent dictionary is never enumerated.
		if (GetEntryCount() == 0)
		{
			return -1;
		}
		int position = 0;
		PdfDictionary2.NativeEntryEnumerator enumerator = GetDictionary().araw();
		while (enumerator.MoveNext())
		{
			NamedValue2 current = enumerator.Current;
			// The key and the value must both match. The result is the position in enumeration
			// order.
			if (current.GetName().Equals(entry.Key) && FormattedValue.FromValue(current.GetValue()) == entry.Value)
			{
				return position;
			}
			position++;
		}
		return -1;
	}

	private protected override bool ContainsPair(KeyValuePair<PdfName, FormattedValue> entry)
	{
		return IndexOfEntry(entry) >= 0;
	}

	private protected override void CopyEntriesTo(KeyValuePair<PdfName, FormattedValue>[] array, int arrayIndex)
	{
		// Checks that the array has room for every entry before copying.
		ArrayValidator.brsa(array, arrayIndex, GetEntryCount());
		using PdfDictionaryEnumerator enumerator = CreateEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<PdfName, FormattedValue> current = enumerator.Current;
			array[arrayIndex++] = current;
		}
	}

	public PdfDictionaryEnumerator CreateEnumerator()
	{
		return new PdfDictionaryEnumerator(GetDictionary());
	}

	private protected override IEnumerator<KeyValuePair<PdfName, FormattedValue>> CreateTypedEnumerator()
	{
		return CreateEnumerator();
	}
}
