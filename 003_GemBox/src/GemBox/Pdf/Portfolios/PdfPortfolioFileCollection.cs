/*
 * Presents the files of one portfolio folder as a list backed by the document's embedded-files
 * tree, where each key carries the id of the folder that owns it. The list is a cache filtered
 * from that tree and rebuilt whenever the tree's Version differs from the last version seen.
 * AddItem, RemoveItem and ClearItems update the tree and the cache together and then record the
 * new version, so no rescan follows. When the folder is not in a portfolio, the cache is emptied
 * and the version marker is reset to -1. Order follows the tree's enumeration, so set is rejected
 * and insert is accepted only at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios
{
	internal sealed class PdfPortfolioFileCollection : PdfCollection<PdfFileSpecification>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfPortfolioFolder parentFolder;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<KeyValuePair<PdfString, PdfFileSpecification>> entriesCache = new List<KeyValuePair<PdfString, PdfFileSpecification>>();
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int embeddedFilesVersion = -1;


		internal PdfPortfolioFileCollection(PdfPortfolioFolder parentFolder) : base(null!)
		{
			this.parentFolder = parentFolder;
		}


		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<KeyValuePair<PdfString, PdfFileSpecification>> EntriesCache
		{
			// For example, with folder id 2 and tree keys for folders 0, 2 and 2, a rebuild leaves
			// the cache holding the two folder-2 entries in tree order.
			get
			{
				if (parentFolder.IsInPortfolio)
				{
					var embeddedFiles = parentFolder.Document.EmbeddedFiles;

					if (embeddedFilesVersion != embeddedFiles.Version)
					{
						entriesCache.Clear();

						int parentId = parentFolder.Id;

						foreach (var entry in embeddedFiles)
						{
							if (PdfEmbeddedFileSpecificationTree.GetPortfolioFolderIdFromKey(entry.Key) == parentId)
								entriesCache.Add(entry);
						}

						embeddedFilesVersion = embeddedFiles.Version;
					}
				}
				else
				{
					entriesCache.Clear();
					embeddedFilesVersion = -1;
				}

				return entriesCache;
			}
		}


		internal override PdfBasicCollection? Source => null;

		internal override PdfArray? Items => throw new NotSupportedException();

		internal override IPdfDictionaryProvider DictionaryProvider => throw new NotSupportedException();

		internal override IPdfArrayProvider ArrayProvider => throw new NotSupportedException();


		internal override bool IsItemsReadOnly => false;

		private protected override bool IsItemsFixedSize => false;

		private protected override bool IsItemsSynchronized => false;

		private protected override object? ItemsSyncRoot => null;

		private protected override int ItemsVersion => throw new NotSupportedException();

		private protected override int ItemCount => EntriesCache.Count;


		#region Public Methods

		/// <summary>
		/// Creates a specification with an embedded file and adds it under a key built from the
		/// name and this folder's id. The cache is not touched here and is refreshed on the next
		/// read if the tree's version has changed.
		/// </summary>
		public PdfFileSpecification AddEmpty(string fileSpecificationName)
		{
			parentFolder.VerifyIsInPortfolioAndAddRootFolderIfNeeded();

			var fileSpecification = PdfFileSpecification.Create(fileSpecificationName);
			fileSpecification.SetEmbeddedFile();

			var key = PdfEmbeddedFileSpecificationTree.CreateKey(fileSpecificationName, parentFolder.Id);
			parentFolder.Document.EmbeddedFiles.Add(key, fileSpecification);

			return fileSpecification;
		}

		public PdfFileSpecification Add(string filePath)
		{
			parentFolder.VerifyIsInPortfolioAndAddRootFolderIfNeeded();
			var embeddedFiles = parentFolder.Document.EmbeddedFiles;

			// CreateEmbedded receives the tree and this folder's id, and returns the key through
			// the out parameter for the Add that follows.
			var pair = PdfFileSpecification.CreateEmbedded(filePath, embeddedFiles, false, parentFolder.Id, out var key);
			embeddedFiles.Add(key, pair);

			return pair;
		}

		#endregion

		#region IList<> Implementation

		private protected override PdfFileSpecification ConvertItem(
			PdfBasicObject value) => throw new NotSupportedException();

		private protected override PdfBasicObject ConvertBackItem(
			PdfFileSpecification item) => throw new NotSupportedException();

		/// <summary>
		/// Out-of-range indices are reported by the List indexer, which throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private protected override PdfFileSpecification GetItem(int index)
		{
			var cache = EntriesCache;
			return cache[index].Value;
		}

		private protected override void SetItem(int index, PdfFileSpecification item) => throw new NotSupportedException(
			"Collection is ordered so index based set or insert operations are not supported.");

		private protected override void AddItem(PdfFileSpecification item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			parentFolder.VerifyIsInPortfolioAndAddRootFolderIfNeeded();
			var embeddedFiles = parentFolder.Document.EmbeddedFiles;

			// The lookup covers the whole tree, so a specification already filed under any folder
			// is rejected.
			if (embeddedFiles.TryGetKey(item, out var keyIfContains))
				throw new ArgumentException(
					Messages.Format("The PdfFileSpecification '{0}' is already in the PDF portfolio.", item.Name), nameof(item));

			var pair = new KeyValuePair<PdfString, PdfFileSpecification>(PdfEmbeddedFileSpecificationTree.CreateKey(item.Name, parentFolder.Id), item);

			// The cache is read before Add, so the new pair is appended once and the cache version
			// is synced, which skips a full rescan; this relies on Add placing no other change in the tree.
			var cache = EntriesCache;
			embeddedFiles.Add(pair);
			cache.Add(pair);

			embeddedFilesVersion = embeddedFiles.Version;
		}

		private protected override void InsertItem(int index, PdfFileSpecification item)
		{
			// Only appending is accepted: the index must equal the current file count.
			if (index != EntriesCache.Count)
				throw new NotSupportedException("Collection is ordered so index based set or insert operations are not supported.");

			AddItem(item);
		}

		private protected override void RemoveItem(int index)
		{
			parentFolder.VerifyIsInPortfolioAndAddRootFolderIfNeeded();

			var cache = EntriesCache;
			var portfolio = parentFolder.Portfolio;

			var entry = cache[index];

			// Clears the portfolio's initial file when it refers to the entry being removed.
			if (entry.Key.Equals(portfolio.InitialFileName))
				portfolio.InitialFileName = null;

			var embeddedFiles = parentFolder.Document.EmbeddedFiles;
			embeddedFiles.Remove(entry.Key);

			cache.RemoveAt(index);
			embeddedFilesVersion = embeddedFiles.Version;
		}

		private protected override bool RemoveElementItem(PdfFileSpecification item)
		{
			int index = IndexOfItem(item);
			if (index >= 0)
			{
				RemoveItem(index);
				return true;
			}
			return false;
		}

		private protected override void ClearItems()
		{
			var cache = EntriesCache;
			int count = cache.Count;
			// Returning early on an empty folder means clearing never creates a root folder.
			if (count == 0)
				return;

			parentFolder.VerifyIsInPortfolioAndAddRootFolderIfNeeded();

			var portfolio = parentFolder.Portfolio;

			var initialEntry = portfolio.InitialFileName;
			// The initial file is cleared when its key belongs to this folder, because every file
			// of this folder is about to be removed.
			if (initialEntry != null && PdfEmbeddedFileSpecificationTree.GetPortfolioFolderIdFromKey(initialEntry) == parentFolder.Id)
				portfolio.InitialFileName = null;

			var embeddedFiles = parentFolder.Document.EmbeddedFiles;

			for (int i = 0; i < count; i++)
			{
				embeddedFiles.Remove(cache[i].Key);
			}

			cache.Clear();
			embeddedFilesVersion = embeddedFiles.Version;
		}

		private protected override int IndexOfItem(PdfFileSpecification item)
		{
			var cache = EntriesCache;
			int count = cache.Count;

			for (int i = 0; i < count; i++)
			{
				// Matching uses reference identity, so an equal but separate specification object
				// is not found.
				if (ReferenceEquals(cache[i].Value, item))
					return i;
			}

			return -1;
		}

		private protected override bool ContainsItem(PdfFileSpecification item) => IndexOfItem(item) >= 0;

		private protected override void CopyItemsTo(PdfFileSpecification[] array, int arrayIndex)
		{
			var cache = EntriesCache;
			int count = cache.Count;

			PdfCollection.VerifyCopyToArray(array, arrayIndex, count);

			for (int i = 0; i < count; i++)
			{
				array[arrayIndex + i] = cache[i].Value;
			}
		}

		#region Enumerator

		/// <summary>
		/// Enumerates the cached list directly, so a change that modifies the cache during
		/// enumeration makes the List enumerator throw on the next MoveNext.
		/// </summary>
		public Enumerator GetEnumerator() => new Enumerator(EntriesCache);

		private protected override IEnumerator<PdfFileSpecification> GetItemsEnumerator() => GetEnumerator();

		public struct Enumerator : IEnumerator<PdfFileSpecification>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private List<KeyValuePair<PdfString, PdfFileSpecification>>.Enumerator cacheEnumerator;

			internal Enumerator(List<KeyValuePair<PdfString, PdfFileSpecification>> cache)
			{
				cacheEnumerator = cache.GetEnumerator();
			}

			public PdfFileSpecification Current => cacheEnumerator.Current.Value;

			public bool MoveNext() => cacheEnumerator.MoveNext();

			public void Dispose() => cacheEnumerator.Dispose();

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current => Current;

			void IEnumerator.Reset() => ((IEnumerator)cacheEnumerator).Reset();
		}

		#endregion
		#endregion
	}
}
