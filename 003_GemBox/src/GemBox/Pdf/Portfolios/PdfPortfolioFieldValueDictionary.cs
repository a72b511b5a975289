/*
 * Exposes the entries of the owner dictionary's CI sub-dictionary as a collection of name/value
 * pairs, converting each stored basic object to and from PdfPortfolioFieldValue. The CI dictionary
 * is read lazily and cached in collectionItem, and a Type entry found on the first read is
 * stripped. Writes create the CI dictionary on demand as an indirect object in the owner. Removing
 * the last entry, or clearing, drops the CI entry from the owner altogether. Index access walks
 * the dictionary's enumeration order, so index-based set is rejected and insert is accepted only
 * at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios
{
	internal sealed class PdfPortfolioFieldValueDictionary : PdfCollection<KeyValuePair<PdfName, PdfPortfolioFieldValue>>
	{
		private readonly PdfDictionary ownerDictionary;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo CIEntryInfo = new PdfDictionaryEntryInfo("CI", PdfValueTypes.Dictionary, 111, PdfVersion.PDF_1_7, PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Defined<PdfDictionary> collectionItem;

		internal PdfPortfolioFieldValueDictionary(PdfDictionary ownerDictionary) : base(null!)
		{
			this.ownerDictionary = ownerDictionary;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfDictionary? CollectionItem
		{
			get
			{
				if (!collectionItem.IsDefined)
				{
					var dictionary = (PdfDictionary?)ownerDictionary[CIEntryInfo];

					// Type is a reserved key that Add and the indexer reject, so it is removed
					// here and never appears among the field values or in the count.
					if (dictionary != null && dictionary.ContainsKey(PdfDictionary.TypeEntryInfo.Key))
					{
						// The removal runs while the dictionary is temporarily transparent, and
						// the using scope ends that state right after the Remove call.
						using var resetter = dictionary.SetTemporaryTransparent();
						dictionary.Remove(PdfDictionary.TypeEntryInfo.Key);
					}

					collectionItem = dictionary;
				}

				return collectionItem.Value;
			}
		}

		/// <summary>
		/// Only writers call this, while readers use CollectionItem, so reading never adds a CI
		/// entry to the owner. A missing dictionary is created with capacity 1, cached, and stored
		/// in the owner wrapped in an indirect object.
		/// </summary>
		private PdfDictionary GetOrCreateCollectionItem()
		{
			var dictionary = CollectionItem;

			if (dictionary == null)
			{
				dictionary = PdfDictionary.Create(1);
				collectionItem = dictionary;
				ownerDictionary[CIEntryInfo] = PdfIndirectObject.Create(dictionary);
			}

			return dictionary;
		}

		private void RemoveCollectionItem()
		{
			// The cache is reset before the owner entry is removed, so the next read sees no CI
			// entry instead of a stale dictionary.
			collectionItem = default;
			ownerDictionary.Remove(CIEntryInfo.Key);
		}

		internal override PdfDictionary? Dictionary => CollectionItem;

		internal override PdfBasicCollection? Source => CollectionItem;

		/// <summary>
		/// Array- and provider-based access is not supported; items come only from the CI
		/// dictionary.
		/// </summary>
		internal override PdfArray? Items => throw new NotSupportedException();

		internal override IPdfDictionaryProvider DictionaryProvider => throw new NotSupportedException();

		internal override IPdfArrayProvider ArrayProvider => throw new NotSupportedException();

		/// <summary>
		/// With no CI dictionary the collection reports itself writable, because a write simply
		/// creates the dictionary.
		/// </summary>
		internal override bool IsItemsReadOnly => CollectionItem?.IsReadOnly ?? false;


		private protected override bool IsItemsFixedSize => CollectionItem?.IsReadOnly ?? false;

		private protected override bool IsItemsSynchronized => ((ICollection?)CollectionItem)?.IsSynchronized ?? false;

		private protected override object? ItemsSyncRoot => ((ICollection?)CollectionItem)?.SyncRoot;

		/// <summary>
		/// An absent CI dictionary reports version 0.
		/// </summary>
		private protected override int ItemsVersion => CollectionItem?.Version ?? 0;

		private protected override int ItemCount => CountCore;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int CountCore => CollectionItem?.Count ?? 0;


		#region Public Methods

		public void Add(PdfName key, PdfPortfolioFieldValue value)
		{
			if (PdfDictionary.TypeEntryInfo.Key.Equals(key))
				throw new System.ArgumentException("Key named 'Type' is reserved and cannot be used.");

			GetOrCreateCollectionItem().Add(key, value.ToBasicObject());
		}

		public PdfPortfolioFieldValue this[PdfName key]
		{
			get
			{
				// A missing key or a missing CI dictionary yields the default value instead of
				// throwing.
				if (CollectionItem is PdfDictionary dictionary && dictionary.TryGetValue(key, out PdfBasicObject? obj))
					return PdfPortfolioFieldValue.FromBasicObject(obj);
				else
					return default;
			}
			set
			{
				if (PdfDictionary.TypeEntryInfo.Key.Equals(key))
					throw new System.ArgumentException("Key named 'Type' is reserved and cannot be used.");

				// Creates the CI dictionary if needed, then sets or replaces the entry.
				GetOrCreateCollectionItem()[key] = value.ToBasicObject();
			}
		}

		public bool TryGet(PdfName key, out PdfPortfolioFieldValue value)
		{
			if (CollectionItem is PdfDictionary dictionary && dictionary.TryGetValue(key, out PdfBasicObject? obj))
			{
				value = PdfPortfolioFieldValue.FromBasicObject(obj);
				return true;
			}
			value = default;
			return false;
		}

		public bool Contains(PdfName key) => CollectionItem?.ContainsKey(key) ?? false;

		/// <summary>
		/// When this removes the only remaining entry, the count drops to 0 and the whole CI entry
		/// is removed from the owner.
		/// </summary>
		public bool Remove(PdfName key)
		{
			if (CollectionItem is PdfDictionary dictionary && dictionary.Remove(key))
			{
				if (dictionary.Count == 0)
					RemoveCollectionItem();

				return true;
			}
			else
				return false;
		}

		#endregion

		#region IList<> Implementation

		private protected override KeyValuePair<PdfName, PdfPortfolioFieldValue> ConvertItem(
			PdfBasicObject value) => throw new NotSupportedException();

		private protected override PdfBasicObject ConvertBackItem(
			KeyValuePair<PdfName, PdfPortfolioFieldValue> item) => throw new NotSupportedException();

		/// <summary>
		/// Linear walk in enumeration order; for example, index 2 on a three-entry dictionary
		/// returns the third entry yielded. The range check above reports the allowed range as 0 to
		/// count − 1.
		/// </summary>
		private protected override KeyValuePair<PdfName, PdfPortfolioFieldValue> GetItem(int index)
		{
			int count = CountCore;

			if (index < 0 || index >= count)
				throw new ArgumentOutOfRangeException(
					nameof(index), index, Messages.ArgumentOutOfRange(0, count - 1));

			int i = 0;

			// We know that CollectionItem isn't null since count
			// would be zero otherwise, which would then throw
			// ArgumentOutOfRangeException above.
			foreach (var entry in CollectionItem!)
			{
				if (i == index)
					return new KeyValuePair<PdfName, PdfPortfolioFieldValue>(
						entry.Key, PdfPortfolioFieldValue.FromBasicObject(entry.Value));

				i++;
			}

			return default;
		}

		private protected override void SetItem(int index, KeyValuePair<PdfName, PdfPortfolioFieldValue> item) => throw new NotSupportedException(
			"Collection is ordered so index based set or insert operations are not supported.");

		/// <summary>
		/// Unlike Add and the indexer, this path performs no check for the reserved Type key.
		/// </summary>
		private protected override void AddItem(KeyValuePair<PdfName, PdfPortfolioFieldValue> item) =>
			GetOrCreateCollectionItem().Add(item.Key, item.Value.ToBasicObject());

		/// <summary>
		/// Only appending is allowed: with 3 entries only index 3 is accepted, and that behaves the
		/// same as AddItem.
		/// </summary>
		private protected override void InsertItem(int index, KeyValuePair<PdfName, PdfPortfolioFieldValue> item)
		{
			if (index != CountCore)
				throw new NotSupportedException("Collection is ordered so index based set or insert operations are not supported.");

			AddItem(item);
		}

		private protected override void RemoveItem(int index)
		{
			// GetItem validates the index and throws when it is out of range, which also means
			// CollectionItem is non-null on the next line.
			var item = GetItem(index);
			var dictionary = CollectionItem!;

			dictionary.Remove(item.Key);

			if (dictionary.Count == 0)
				RemoveCollectionItem();
		}

		/// <summary>
		/// Succeeds only when the key exists and its converted value compares equal with ==. A
		/// matching key with a different value leaves the dictionary unchanged.
		/// </summary>
		private protected override bool RemoveElementItem(KeyValuePair<PdfName, PdfPortfolioFieldValue> item)
		{
			if (CollectionItem is PdfDictionary dictionary
				&& dictionary.TryGetValue(item.Key, out PdfBasicObject? obj)
				&& PdfPortfolioFieldValue.FromBasicObject(obj) == item.Value)
			{
				dictionary.Remove(item.Key);

				if (dictionary.Count == 0)
					RemoveCollectionItem();

				return true;
			}
			return false;
		}

		/// <summary>
		/// Clearing drops the whole CI entry rather than emptying the dictionary in place.
		/// </summary>
		private protected override void ClearItems() => RemoveCollectionItem();

		/// <summary>
		/// Returns the enumeration position where both the key and the converted value match, or -1
		/// if no entry matches.
		/// </summary>
		private protected override int IndexOfItem(KeyValuePair<PdfName, PdfPortfolioFieldValue> item)
		{
			if (CountCore == 0)
				return -1;

			int i = 0;

			// We know that CollectionItem isn't null since count
			// would be zero otherwise, which would then return.
			foreach (var entry in CollectionItem!)
			{
				if (entry.Key.Equals(item.Key) && PdfPortfolioFieldValue.FromBasicObject(entry.Value) == item.Value)
					return i;

				i++;
			}

			return -1;
		}

		private protected override bool ContainsItem(KeyValuePair<PdfName, PdfPortfolioFieldValue> item) => IndexOfItem(item) >= 0;

		private protected override void CopyItemsTo(KeyValuePair<PdfName, PdfPortfolioFieldValue>[] array, int arrayIndex)
		{
			PdfCollection.VerifyCopyToArray(array, arrayIndex, CountCore);

			// Uses this collection's struct enumerator, so each stored value is converted as it is
			// copied.
			foreach (var item in this)
			{
				array[arrayIndex++] = item;
			}
		}

		#region Enumerator

		public Enumerator GetEnumerator() => new Enumerator(CollectionItem);

		private protected override IEnumerator<KeyValuePair<PdfName, PdfPortfolioFieldValue>> GetItemsEnumerator() => GetEnumerator();

		public struct Enumerator : IEnumerator<KeyValuePair<PdfName, PdfPortfolioFieldValue>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PdfDictionary.Enumerator collectionItemEnumerator;

			internal Enumerator(PdfDictionary? collectionItem)
			{
				// A missing CI dictionary is replaced by an empty read-only dictionary, so
				// enumeration yields nothing instead of failing.
				collectionItemEnumerator = (collectionItem ?? PdfDictionary.EmptyReadOnly).GetEnumerator();
			}

			public KeyValuePair<PdfName, PdfPortfolioFieldValue> Current
			{
				get
				{
					var entry = collectionItemEnumerator.Current;
					return new KeyValuePair<PdfName, PdfPortfolioFieldValue>(entry.Key, PdfPortfolioFieldValue.FromBasicObject(entry.Value));
				}
			}

			public bool MoveNext() => collectionItemEnumerator.MoveNext();

			public void Dispose() { }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current => Current;

			void IEnumerator.Reset() => ((IEnumerator)collectionItemEnumerator).Reset();
		}

		#endregion
		#endregion
	}
}
