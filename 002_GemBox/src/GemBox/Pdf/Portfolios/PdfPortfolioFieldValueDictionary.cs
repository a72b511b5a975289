/*
 * Presents a PDF dictionary, stored as one entry of a parent dictionary, as a collection of name
 * and portfolio-field-value pairs. Values are converted with PdfPortfolioFieldValue.FromObject
 * when read and with ToPdfObject when written. The child dictionary is looked up lazily and
 * cached. It is created as an indirect object on the first write, and removed from the parent when
 * its last entry goes or the collection is cleared. Index-based operations walk the dictionary's
 * enumerator, so they cost linear time and follow its enumeration order.
 */
using GemBox.Pdf.Objects;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GemBox.Pdf.Portfolios
{
	/// <summary>
	/// Represents a portfolio field value dictionary that maps field names to portfolio field values.
	/// </summary>
	public sealed class PdfPortfolioFieldValueDictionary : PdfCollection<KeyValuePair<PdfName, PdfPortfolioFieldValue>>
	{
		/// <summary>
		/// Describes the child entry inside the parent dictionary; it is used for the lookup, for
		/// creating the entry and, by name, for removing it.
		/// </summary>
		private static readonly PdfEntryDescriptor entryDescriptor = new PdfEntryDescriptor(
			ResourceStrings.ResolveString(1898297774), PdfObjectType2.Dictionary, 111, PdfVersion.PDF_1_7, PdfRequirement.Optional, default(PdfRequirement?));

		private readonly PdfDictionary parentDictionary;

		/// <summary>
		/// Holds the resolved child dictionary so later calls skip the parent lookup;
		/// RemoveDictionary resets it to default so the next read looks the entry up again.
		/// </summary>
		private CachedValue<PdfDictionary> cachedDictionary;

		/// <summary>
		/// Stores only the parent; the child dictionary is resolved on demand, so construction
		/// reads nothing from it.
		/// </summary>
		internal PdfPortfolioFieldValueDictionary(PdfDictionary pdfDictionary) :
			base(null)
		{
			parentDictionary = pdfDictionary;
		}

		static PdfPortfolioFieldValueDictionary()
		{
		}

		private PdfDictionary GetDictionary()
		{
			if (!cachedDictionary.IsInitialized())
			{
				// The cast yields null when the parent has no such entry, and read paths then
				// treat the collection as empty.
				var result = (PdfDictionary)parentDictionary.GetEntry(entryDescriptor);

				// The Type entry is removed from the dictionary.
				if (result != null && result.ContainsKey(PdfDictionary.TypeRule.GetPdfName()))
				{
					using (result.BeginUpdate())
						result.Remove(PdfDictionary.TypeRule.GetPdfName());
				}

				// Stored even when null, so an absent entry is cached the same way as a present
				// one.
				cachedDictionary = (CachedValue<PdfDictionary>)result;
			}

			return cachedDictionary.GetValue();
		}

		private PdfDictionary GetOrCreateDictionary()
		{
			var dictionary = GetDictionary();

			// Only write paths create the dictionary; readers get null, so reading never adds an
			// empty entry to the parent.
			if (dictionary == null)
			{
				dictionary = PdfDictionary.Create(1);
				// Cached before linking so the next GetDictionary returns this instance without
				// reading the parent again.
				cachedDictionary = (CachedValue<PdfDictionary>)dictionary;
				parentDictionary.SetEntry(entryDescriptor, PdfIndirectObject.Create(dictionary));
			}

			return dictionary;
		}

		private void RemoveDictionary()
		{
			// The cache is cleared so it cannot keep returning the detached dictionary after the
			// parent entry is gone.
			cachedDictionary = default;
			parentDictionary.Remove(entryDescriptor.GetPdfName());
		}

		internal override PdfDictionary GetBackingDictionary() => GetDictionary();

		internal override PdfBasicCollection Source => GetDictionary();

		internal override PdfArray GetArrayView()
		{
			throw new NotSupportedException();
		}

		internal override CollectionStorage GetStreamView()
		{
			throw new NotSupportedException();
		}

		internal override AnnotationHost GetObjectView()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// An absent dictionary counts as writable, because the first write will create it.
		/// </summary>
		internal override bool CheckReadOnly() => GetDictionary()?.IsReadOnly ?? false;

		private protected override bool CheckReadOnlyPrivate() => GetDictionary()?.IsReadOnly ?? false;

		private protected override bool GetIsSynchronized() => ((ICollection)GetDictionary())?.IsSynchronized ?? false;

		private protected override object GetSyncRoot() => ((ICollection)GetDictionary())?.SyncRoot;

		/// <summary>
		/// Zero when the entry is absent.
		/// </summary>
		private protected override int GetRefCountValue() => GetDictionary()?.GetRefCount() ?? 0;

		private protected override int GetCountValue() => GetCount();

		private int GetCount() => GetDictionary()?.Count ?? 0;

		/// <summary>
		/// Adds an entry with the specified key and value.
		/// </summary>
		public void Add(PdfName key, PdfPortfolioFieldValue value)
		{
			// The Type name is rejected as a key, matching its removal when the dictionary is
			// first resolved, so it cannot reappear among the field values.
			if (PdfDictionary.TypeRule.GetPdfName().Equals(key))
				throw new ArgumentException(ResourceStrings.ResolveString(1898106141));

			GetOrCreateDictionary().Add(key, value.ToPdfObject());
		}

		/// <summary>
		/// Gets or sets the element with the specified key.
		/// </summary>
		public PdfPortfolioFieldValue this[PdfName key]
		{
			// A missing dictionary or key returns the default field value rather than throwing.
			get => GetDictionary() is PdfDictionary dictionary && dictionary.TryGetValue(key, out var value) ?
				PdfPortfolioFieldValue.FromObject(value) : default;

			set
			{
				if (PdfDictionary.TypeRule.GetPdfName().Equals(key))
					throw new ArgumentException(ResourceStrings.ResolveString(1898106141));

				GetOrCreateDictionary()[key] = value.ToPdfObject();
			}
		}

		/// <summary>
		/// Gets the value associated with the specified key, unless the value is invalid, in which case a default value is used.
		/// </summary>
		public bool TryGet(PdfName key, out PdfPortfolioFieldValue value)
		{
			if (GetDictionary() is PdfDictionary dictionary && dictionary.TryGetValue(key, out var pdfBasicObject))
			{
				value = PdfPortfolioFieldValue.FromObject(pdfBasicObject);
				return true;
			}

			value = default;
			return false;
		}

		/// <summary>
		/// Determines whether key is present in dictionary.
		/// </summary>
		public bool Contains(PdfName key) => GetDictionary()?.ContainsKey(key) ?? false;

		/// <summary>
		/// Removes entry.
		/// </summary>
		public bool Remove(PdfName key)
		{
			if (GetDictionary() is PdfDictionary dictionary && dictionary.Remove(key))
			{
				// Once the last entry is removed, the whole entry is dropped from the parent so no
				// empty dictionary is left behind.
				if (dictionary.Count == 0)
					RemoveDictionary();

				return true;
			}

			return false;
		}

		private protected override KeyValuePair<PdfName, PdfPortfolioFieldValue> ItemFromObject(PdfBasicObject item)
		{
			throw new NotSupportedException();
		}

		private protected override PdfBasicObject ObjectFromItem(KeyValuePair<PdfName, PdfPortfolioFieldValue> item)
		{
			throw new NotSupportedException();
		}

		private protected override KeyValuePair<PdfName, PdfPortfolioFieldValue> GetItemAt(int index)
		{
			// For example, with 3 entries, only indexes 0 to 2 pass; an empty or absent dictionary
			// rejects every index.
			if (index < 0 || index >= GetCount())
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898106232), index, FormatHelpers.FormatPairValues(0, GetCount() - 1));

			var i = 0;
			// Walks the entries in enumeration order; index 2 returns the third pair yielded.
			var enumerator = GetDictionary().GetEnumerator();

			while (enumerator.MoveNext())
			{
				if (i == index)
				{
					var pdfDictionaryEntry = enumerator.Current;
					return new KeyValuePair<PdfName, PdfPortfolioFieldValue>(pdfDictionaryEntry.Key, PdfPortfolioFieldValue.FromObject(pdfDictionaryEntry.Value));
				}

				i++;
			}

			return default;
		}

		private protected override void SetItemAt(int index, KeyValuePair<PdfName, PdfPortfolioFieldValue> item)
		{
			// Replacing a pair by position is not supported; writes go through the key-based
			// indexer instead.
			throw new NotSupportedException(ResourceStrings.ResolveString(1898148827));
		}

		private protected override void AddItem(KeyValuePair<PdfName, PdfPortfolioFieldValue> item)
		{
			GetOrCreateDictionary().Add(item.Key, item.Value.ToPdfObject());
		}

		private protected override void InsertItem(int index, KeyValuePair<PdfName, PdfPortfolioFieldValue> item)
		{
			// Only an append is accepted: with 2 entries, only index 2 passes and becomes an Add.
			if (index != GetCount())
				throw new NotSupportedException(ResourceStrings.ResolveString(1898148827));

			AddItem(item);
		}

		private protected override void RemoveItemAt(int index)
		{
			// GetItemAt throws on an invalid index, so the dictionary below is known to exist and
			// to hold the key.
			var item = GetItemAt(index);

			var dictionary = GetDictionary();
			dictionary.Remove(item.Key);

			if (dictionary.Count == 0)
				RemoveDictionary();
		}

		private protected override bool RemoveItem(KeyValuePair<PdfName, PdfPortfolioFieldValue> item)
		{
			// Both the key and the converted value must match; a pair whose key is present with a
			// different value is left in place.
			if (GetDictionary() is PdfDictionary dictionary &&
				dictionary.TryGetValue(item.Key, out var pdfBasicObject) &&
				PdfPortfolioFieldValue.FromObject(pdfBasicObject) == item.Value)
			{
				dictionary.Remove(item.Key);

				if (dictionary.Count == 0)
					RemoveDictionary();

				return true;
			}

			return false;
		}

		private protected override void ClearItems()
		{
			// Clearing removes the whole entry from the parent rather than emptying the
			// dictionary.
			RemoveDictionary();
		}

		private protected override int IndexOfItem(KeyValuePair<PdfName, PdfPortfolioFieldValue> item)
		{
			// The early return avoids enumerating when GetDictionary would return null.
			if (GetCount() == 0)
				return -1;

			var i = 0;
			var enumerator = GetDictionary().GetEnumerator();

			while (enumerator.MoveNext())
			{
				var pdfDictionaryEntry = enumerator.Current;

				// The position counts entries in enumeration order, so it agrees with GetItemAt
				// for the same pair.
				if (pdfDictionaryEntry.Key.Equals(item.Key) && PdfPortfolioFieldValue.FromObject(pdfDictionaryEntry.Value) == item.Value)
					return i;

				i++;
			}

			return -1;
		}

		private protected override bool ContainsItem(KeyValuePair<PdfName, PdfPortfolioFieldValue> item)
		{
			return IndexOfItem(item) >= 0;
		}

		private protected override void CopyItemsTo(KeyValuePair<PdfName, PdfPortfolioFieldValue>[] array, int arrayIndex)
		{
			// Capacity is checked against the current count before copying, and the copy uses this
			// collection's own enumerator.
			PdfCollection.ValidateArray(array, arrayIndex, GetCount());

			foreach (var item in this)
				array[arrayIndex++] = item;
		}

		/// <summary>
		/// Returns an enumerator that iterates through the dictionary.
		/// </summary>
		public PdfPortfolioFieldValueDictionary.Enumerator GetEnumerator() => new PdfPortfolioFieldValueDictionary.Enumerator(GetDictionary());

		private protected override IEnumerator<KeyValuePair<PdfName, PdfPortfolioFieldValue>> GetItemEnumerator() => GetEnumerator();

		/// <summary>
		/// Enumerates the collection.
		/// </summary>
		public struct Enumerator : IEnumerator<KeyValuePair<PdfName, PdfPortfolioFieldValue>>
		{
			private PdfDictionary.Enumerator enumerator;

			internal Enumerator(PdfDictionary dictionary)
			{
				// Substituting the shared empty dictionary lets enumeration of an absent entry
				// simply yield nothing.
				enumerator = (dictionary ?? PdfDictionary.Empty2).GetEnumerator();
			}

			public KeyValuePair<PdfName, PdfPortfolioFieldValue> Current
			{
				get
				{
					var pdfDictionaryEntry = enumerator.Current;
					// Each read of Current converts the raw value again, so nothing is cached
					// between reads.
					return new KeyValuePair<PdfName, PdfPortfolioFieldValue>(pdfDictionaryEntry.Key, PdfPortfolioFieldValue.FromObject(pdfDictionaryEntry.Value));
				}
			}

			public bool MoveNext() => enumerator.MoveNext();

			public void Dispose()
			{
			}

			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			object IEnumerator.Current => Current;

			/// <summary>
			/// Reset is forwarded to the wrapped dictionary enumerator.
			/// </summary>
			void IEnumerator.Reset() => ((IEnumerator)enumerator).Reset();
		}
	}
}
