/*
 * Exposes a folder's subfolders as an ordered list that owns no storage. Items are read by
 * starting at the parent folder's Child link and following each Next link, and every change
 * rewrites those links. With no backing PDF array, indexed reads are linear walks, the item count
 * is cached and computed by a full enumeration when unknown, and a version number invalidates
 * enumerators after each change. Only appending is supported: setting by index, or inserting at
 * any index other than the end, throws. Folders can be added empty or built from a directory on
 * disk with its files embedded, and removal first deletes the embedded files of the removed
 * subtree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios
{
	internal sealed class PdfPortfolioFolderCollection : PdfCollection<PdfPortfolioFolder>
	{
		#region Static

		#region Constructors

		/// <summary>
		/// The base receives no underlying collection; the members that would expose one return
		/// default or throw NotSupportedException.
		/// </summary>
		internal PdfPortfolioFolderCollection(PdfPortfolioFolder parentFolder) : base(default)
			=> this.parentFolder = parentFolder;

		// NOTE: This collection type is never returned from factory method
		// or added to dictionary, so attached object never happen.
		#endregion

		#endregion

		#region Instance

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfPortfolioFolder parentFolder;

		/// <summary>
		/// Incremented by every insert, remove and clear. An Enumerator created before a change
		/// throws on its next MoveNext or Reset.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int version;

		/// <summary>
		/// -1 means the count is not known yet, and CountCore computes it on the next read.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int count = -1;
		#endregion

		#region Properties

		internal override PdfBasicCollection Source => default;

		internal override PdfArray Items => throw new NotSupportedException();

		internal override IPdfDictionaryProvider DictionaryProvider => throw new NotSupportedException();

		internal override IPdfArrayProvider ArrayProvider => throw new NotSupportedException();

		internal override bool IsItemsReadOnly => false;

		private protected override bool IsItemsFixedSize => false;

		private protected override bool IsItemsSynchronized => false;

		private protected override object ItemsSyncRoot => default;

		private protected override int ItemsVersion => version;
		private protected override int ItemCount => CountCore;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int CountCore
		{
			// Runs an enumerator to the end; after the last, failing MoveNext, its Index equals
			// the number of items. With two subfolders, Index goes 0, 1, and then 2 on the call
			// that finds no next folder, so count becomes 2. With none, the first call already
			// leaves Index at 0.
			get
			{
				if (count == -1)
				{
					var enumerator = GetEnumerator();

					do
						; while (enumerator.MoveNext());

						count = enumerator.Index;
				}

				return count;
			}
			set => count = value;
		}

		#endregion

		#region Methods

		/// <summary>
		/// The id comes from the root folder's free ranges, so ids are unique across the whole
		/// portfolio, not only among siblings. The new folder is appended after the last subfolder.
		/// </summary>
		public PdfPortfolioFolder AddEmpty(string portfolioFolderName)
		{
			parentFolder.VerifyIsInPortfolioAndAddRootFolderIfNeeded();

			var addFolder = PdfPortfolioFolder.Create(parentFolder.Portfolio.RootFolder.GetNextFreeId(), portfolioFolderName);
			InsertItemCore(CountCore, addFolder);

			return addFolder;
		}

		/// <summary>
		/// When recursive is true, folderPath and all its subdirectories become nested folders.
		/// Otherwise, only one folder is made for folderPath, and only its own files are embedded.
		/// </summary>
		public PdfPortfolioFolder Add(string folderPath, bool recursive = true)
		{
			if (string.IsNullOrEmpty(folderPath))
				throw new ArgumentNullException(nameof(folderPath), "Argument cannot be null or empty.");

			parentFolder.VerifyIsInPortfolioAndAddRootFolderIfNeeded();

			var directoryInfo = new DirectoryInfo(folderPath);

			// NOTE: Using DirectoryInfo.Exists instead of Directory.Exists because we need directoryInfo in the rest of the code.
			if (!directoryInfo.Exists)
				throw new ArgumentException(Messages.Format("The folder with path '{0}' either doesn't exist or an error occured while trying to determine if the specified folder exists. This can occur in situations that raise exceptions such as passing a folder path with invalid characters or too many characters, a failing or missing disk, or if the caller does not have permission to read the folder.", folderPath), nameof(folderPath));

			var embeddedFiles = parentFolder.Document.EmbeddedFiles;
			var rootFolder = parentFolder.Portfolio.RootFolder;

			if (recursive)
			{
				// Breadth-first: each queued pair holds the folder to add under and the directory
				// to add. Each new folder becomes the parent for that directory's subdirectories.
				// The first folder added is the one for folderPath, and it is the one returned.
				var result = default(PdfPortfolioFolder);
				var directories = new Queue<KeyValuePair<PdfPortfolioFolder, DirectoryInfo>>();
				directories.Enqueue(new KeyValuePair<PdfPortfolioFolder, DirectoryInfo>(parentFolder, directoryInfo));

				while (directories.Count > 0)
				{
					var dequeued = directories.Dequeue();

					// Adding goes through the target folder's own collection, so each new folder
					// lands under its own parent rather than under this collection's parent.
					var addedFolder = dequeued.Key.Folders.Add(rootFolder.GetNextFreeId(), dequeued.Value, embeddedFiles);
					result ??= addedFolder;

					// NOTE: Using DirectoryInfo.GetDirectories because we need DirectoryInfo.
					var subdirectories = dequeued.Value.GetDirectories();

					for (var i = 0; i < subdirectories.Length; i++)
						directories.Enqueue(new KeyValuePair<PdfPortfolioFolder, DirectoryInfo>(addedFolder, subdirectories[i]));
				}

				return result;
			}

			return Add(rootFolder.GetNextFreeId(), directoryInfo, embeddedFiles);
		}

		/// <summary>
		/// Appends directly through InsertItemCore, skipping InsertItem's checks, then copies the
		/// directory's times onto the folder. Each file in the directory is embedded under a key
		/// built from the file name and the new folder id, which is how folder removal later finds
		/// these files.
		/// </summary>
		private PdfPortfolioFolder Add(int folderId, DirectoryInfo directoryInfo, PdfEmbeddedFileSpecificationTree embeddedFiles)
		{
			var addedFolder = PdfPortfolioFolder.Create(folderId, directoryInfo.Name);
			InsertItemCore(CountCore, addedFolder);

			addedFolder.CreationDate = directoryInfo.CreationTime;
			addedFolder.ModificationDate = directoryInfo.LastWriteTime;

			// NOTE: Using DirectoryInfo.GetFiles because we need DirectoryInfo.
			var files = directoryInfo.GetFiles();

			for (var i = 0; i < files.Length; i++)
			{
				// NOTE: Using FileSystemInfo.Name because we only need name part for creating PdfEmbeddedFileSpecificationTree.Key.
				// NOTE: Using FileInfo because of the PdfFileSpecification.CreateEmbedded(FileInfo).
				var file = files[i];
				embeddedFiles.Add(PdfEmbeddedFileSpecificationTree.CreateKey(file.Name, folderId), PdfFileSpecification.CreateEmbedded(file));
			}

			return addedFolder;
		}

		/// <summary>
		/// No PDF array backs this collection, so there is nothing to convert to or from.
		/// </summary>
		private protected override PdfPortfolioFolder ConvertItem(PdfBasicObject value) => throw new NotSupportedException();

		private protected override PdfBasicObject ConvertBackItem(PdfPortfolioFolder item) => throw new NotSupportedException();

		/// <summary>
		/// Walks linearly from the first subfolder until the enumerator's Index matches the
		/// requested index.
		/// </summary>
		private protected override PdfPortfolioFolder GetItem(int index)
		{
			if (index < 0 || index >= CountCore)
				throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, CountCore - 1));

			var enumerator = GetEnumerator();

			while (enumerator.MoveNext())
			{
				if (enumerator.Index == index)
					return enumerator.Current;
			}

			return default;
		}

		private protected override void SetItem(int index, PdfPortfolioFolder item) => throw new NotSupportedException("Collection is ordered so index based set or insert operations are not supported.");

		/// <summary>
		/// Only appending is allowed: for a list of three, index 3 is accepted and any other index
		/// throws. A folder that already belongs to the portfolio, here or anywhere else in the
		/// tree, is rejected, so a folder cannot sit in two places.
		/// </summary>
		private protected override void InsertItem(int index, PdfPortfolioFolder item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			if (index != CountCore)
				throw new NotSupportedException("Collection is ordered so index based set or insert operations are not supported.");

			parentFolder.VerifyIsInPortfolioAndAddRootFolderIfNeeded();

			if (item.IsInPortfolio)
				throw new ArgumentException(Messages.Format("The PdfPortfolioFolder '{0}' is already in the PDF portfolio.", item.Name), nameof(item));

			InsertItemCore(index, item);
		}

		/// <summary>
		/// Index 0 makes the item the new first child. Any other index links it after the item at
		/// index - 1; for example, index 2 links it after GetItem(1).
		/// </summary>
		private void InsertItemCore(int index, PdfPortfolioFolder item)
		{
			if (index == 0)
				InsertFirst(item);
			else
				InsertAfter(item, GetItem(index - 1));
		}

		/// <summary>
		/// The folder's files, and those of its descendants, are removed before the folder is
		/// unlinked. The previous item is then looked up so the chain can be relinked around the
		/// removed one.
		/// </summary>
		private protected override void RemoveItem(int index)
		{
			if (index < 0 || index >= CountCore)
				throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, CountCore - 1));

			parentFolder.VerifyIsInPortfolioAndAddRootFolderIfNeeded();

			GetItem(index).RemoveFilesAndResetInitialFileNameIfNeeded();

			if (index == 0)
				RemoveFirst();
			else
				RemoveAfter(GetItem(index - 1));
		}

		/// <summary>
		/// An item whose ParentEntry is some other folder returns false, and neither the item nor
		/// the portfolio is changed.
		/// </summary>
		private protected override bool RemoveElementItem(PdfPortfolioFolder item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			var itemParentEntry = item.ParentEntry;

			// NOTE: Avoid applying side effect on external item to conform with IList<T> contract.
			if (!ReferenceEquals(itemParentEntry, parentFolder))
				return false;

			parentFolder.VerifyIsInPortfolioAndAddRootFolderIfNeeded();

			item.RemoveFilesAndResetInitialFileNameIfNeeded();

			// The first child is unlinked through the parent's Child link; any other item is
			// unlinked through the sibling that GetPrevious finds.
			if (ReferenceEquals(parentFolder.Child, item))
				RemoveFirst();
			else
				RemoveAfter(item.GetPrevious());

			return true;
		}

		private protected override void ClearItems()
		{
			// An empty collection returns before the portfolio check, so clearing an empty list
			// never throws and never adds a root folder.
			if (CountCore == 0)
				return;

			parentFolder.VerifyIsInPortfolioAndAddRootFolderIfNeeded();

			// Passing false keeps the parent folder's own files and removes those of every
			// subfolder and their descendants.
			parentFolder.RemoveFilesAndResetInitialFileNameIfNeeded(false);

			// Each child's Next and Parent are cleared, and then the parent's Child entry.
			for (var item = parentFolder.Child; item != null;)
			{
				var next = item.Next;
				item.Next = null;
				item.ParentEntry = null;
				item = next;
			}

			parentFolder.Child = null;

			// The count is set directly because the links were cleared without going through
			// RemoveFirst.
			CountCore = 0;
			version++;
		}

		/// <summary>
		/// ContainsItem answers in constant time through ParentEntry, so the walk below runs only
		/// for items that are members.
		/// </summary>
		private protected override int IndexOfItem(PdfPortfolioFolder item)
		{
			if (!ContainsItem(item))
				return -1;

			var enumerator = GetEnumerator();

			while (enumerator.MoveNext())
			{
				// NOTE: Avoiding Item property because it would go to GetItem and create a new enumerator.
				if (ReferenceEquals(enumerator.Current, item))
					return enumerator.Index;
			}

			return -1;
		}

		/// <summary>
		/// Membership depends only on the item's ParentEntry being this collection's parent folder.
		/// A null item throws.
		/// </summary>
		private protected override bool ContainsItem(PdfPortfolioFolder item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			return ReferenceEquals(item.ParentEntry, parentFolder);
		}

		private protected override void CopyItemsTo(PdfPortfolioFolder[] array, int arrayIndex)
		{
			PdfCollection.VerifyCopyToArray(array, arrayIndex, CountCore);

			var enumerator = GetEnumerator();

			while (enumerator.MoveNext())
				array[arrayIndex + enumerator.Index] = enumerator.Current;
		}

		public Enumerator GetEnumerator() => new Enumerator(this);

		private protected override IEnumerator<PdfPortfolioFolder> GetItemsEnumerator() => GetEnumerator();

		/// <summary>
		/// The new item points at the former first child, which may be null, and replaces it in the
		/// parent's Child link.
		/// </summary>
		private void InsertFirst(PdfPortfolioFolder item)
		{
			var previousChild = parentFolder.Child;

			parentFolder.Child = item;
			item.Next = previousChild;
			item.ParentEntry = parentFolder;

			CountCore++;
			version++;
		}

		/// <summary>
		/// The item is spliced in between previousItem and previousItem's former Next.
		/// </summary>
		private void InsertAfter(PdfPortfolioFolder item, PdfPortfolioFolder previousItem)
		{
			var next = previousItem.Next;

			previousItem.Next = item;
			item.Next = next;
			item.ParentEntry = parentFolder;

			CountCore++;
			version++;
		}

		/// <summary>
		/// The removed item has its Next and ParentEntry cleared, so afterwards ContainsItem and
		/// IsInPortfolio both report it as detached.
		/// </summary>
		private void RemoveFirst()
		{
			var item = parentFolder.Child;

			parentFolder.Child = item.Next;
			item.Next = null;
			item.ParentEntry = null;

			CountCore--;
			version++;
		}

		/// <summary>
		/// Relinks previousItem to the removed item's Next. previousItem must be a member that has
		/// a following item.
		/// </summary>
		private void RemoveAfter(PdfPortfolioFolder previousItem)
		{
			var item = previousItem.Next;

			previousItem.Next = item.Next;
			item.Next = null;
			item.ParentEntry = null;

			CountCore--;
			version++;
		}

		#endregion

		#endregion

		#region Types

		/// <summary>
		/// Starts before the first item, with Index -1, and each successful MoveNext advances Index
		/// by one. Once past the end, Current is null, and further MoveNext calls return false
		/// without changing Index.
		/// </summary>
		public struct Enumerator : IEnumerator<PdfPortfolioFolder>
		{
			#region Fields

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfPortfolioFolderCollection collection;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly int version;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int index;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PdfPortfolioFolder current;
			#endregion

			#region Constructors

			internal Enumerator(PdfPortfolioFolderCollection collection)
			{
				this.collection = collection;
				version = collection.version;
				index = -1;
				current = default;
			}

			#endregion

			#region Properties

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal int Index => index;

			public PdfPortfolioFolder Current => current;

			#endregion

			#region Methods

			public bool MoveNext()
			{
				if (version != collection.version)
					throw new InvalidOperationException("The collection was modified after the enumerator was created.");

				// A null current means the enumerator has either not started (Index -1) or already
				// moved past the end.
				if (current == null)
				{
					if (index == -1)
						current = collection.parentFolder.Child;
					else
						return false;
				}
				else
					current = current.Next;

				index++;

				return current != null;
			}

			public void Dispose()
			{
			}
			#endregion

			#region IEnumerator Members

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current
			{
				// Index is -1 before the first MoveNext and equals Count after the end; these are
				// the two positions where the non-generic Current throws.
				get
				{
					// NOTE: We need to conform with the MSDN Enumerator pattern for IEnumerator.
					if (index == -1 || index == collection.Count)
						throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element.");

					return Current;
				}
			}

			/// <summary>
			/// Reset also fails after the collection has changed. Otherwise it returns the
			/// enumerator to the position before the first item.
			/// </summary>
			void IEnumerator.Reset()
			{
				if (version != collection.version)
					throw new InvalidOperationException("The collection was modified after the enumerator was created.");

				index = -1;
				current = default;
			}
			#endregion
		}

		#endregion
	}
}
