using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios;

/// <summary>
/// Children of the owner folder form a singly linked list: the first child is the owner's
/// PrevReference, each child links to the next through NextReference and back to the owner through
/// ParentReference. Indexed access walks that list, so it costs time proportional to the index.
/// </summary>
public sealed class PdfPortfolioFolderCollection : PdfCollection<PdfPortfolioFolder>
{
	/// <summary>The folder this collection belongs to.</summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfPortfolioFolder owner;

	/// <summary>Collection version.</summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int version;

	/// <summary>Cached collection count.</summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int cachedCount = -1;

	/// <summary>
	/// Passes null to the base because no PDF array backs this collection; the storage-based
	/// overrides below throw for the same reason.
	/// </summary>
	internal PdfPortfolioFolderCollection(PdfPortfolioFolder owner)
		: base(null)
	{
		this.owner = owner;
	}

	/// <inheritdoc/>
	internal override PdfBasicCollection Source => null;

	/// <inheritdoc/>
	internal override PdfArray GetStorageArray() => throw new NotSupportedException();

	/// <inheritdoc/>
	internal override CollectionStorage GetBaseCollection() => throw new NotSupportedException();

	/// <inheritdoc/>
	internal override AnnotationHost GetDetachedObject() => throw new NotSupportedException();

	/// <inheritdoc/>
	internal override bool IsFixedSize() => false;

	/// <inheritdoc/>
	private protected override bool IsSynchronized() => false;

	/// <inheritdoc/>
	private protected override bool AllowsNullItems() => false;

	/// <inheritdoc/>
	private protected override object GetSyncRoot() => null;

	/// <inheritdoc/>
	private protected override int GetVersion() => version;

	/// <inheritdoc/>
	private protected override int GetCount() => Count;

	/// <summary>Gets the number of objects in the collection.</summary>
	private int Count
	{
		// The count is computed lazily by a full walk and then kept up to date by every insert and
		// remove, so -1 means only "not yet counted".
		get
		{
			if (cachedCount == -1)
			{
				var enumerator = GetEnumerator();
				while (enumerator.MoveNext()) ;
				// After a full walk the enumerator's index has moved one past the last item, so it
				// equals the number of items; an empty list gives 0.
				cachedCount = enumerator.GetIndex();
			}
			return cachedCount;
		}
	}

	private void SetCachedCount(int count) => cachedCount = count;

	/// <summary>Adds an empty portfolio folder to the end of the collection.</summary>
	/// <param name="portfolioFolderName">The name of the folder.</param>
	/// <returns>Object representing the added portfolio folder.</returns>
	public PdfPortfolioFolder AddEmpty(string portfolioFolderName)
	{
		owner.EnsureEditable();

		// Folder numbers always come from the portfolio's root folder, whichever folder receives
		// the new one, so every folder in the portfolio gets its own number.
		var newItem = PdfPortfolioFolder.CreateFolder(owner.GetPortfolio().GetRootFolder().AllocateNumber(), portfolioFolderName);
		// Uses the private Insert, which skips the end-only and ownership checks in InsertItem
		// because the new folder is known to be unattached.
		Insert(Count, newItem);

		return newItem;
	}

	/// <summary>Adds a PDF portfolio folder to the end of the collection from the specified file system folder.</summary>
	/// <param name="folderPath">The name of the folder.</param>
	/// <param name="recursive">Whether to add subfolders.</param>
	/// <returns>Object representing the added portfolio folder.</returns>
	public PdfPortfolioFolder Add(string folderPath, bool recursive = true)
	{
		// An empty path is rejected with the same exception as null.
		if (string.IsNullOrEmpty(folderPath))
			throw new ArgumentNullException(nameof(folderPath), ResourceStrings.ResolveString(1898153510));

		owner.EnsureEditable();

		var info = new DirectoryInfo(folderPath);
		if (!info.Exists)
			throw new ArgumentException(FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898103335), new object[] { folderPath }), nameof(folderPath));

		// Files are embedded in the document-wide tree, not under the folder; the folder number
		// inside each key is what ties a file to its folder.
		var embeddedFilesTree = owner.GetDocument().EmbeddedFiles;
		var rootFolder = owner.GetPortfolio().GetRootFolder();

		if (!recursive)
			return AddDirectory(rootFolder.AllocateNumber(), info, embeddedFilesTree);

		// Add all folders and subfolders.
		PdfPortfolioFolder firstFolder = null;
		// Breadth-first walk: each entry pairs the portfolio folder that will receive the
		// directory with the directory itself. The first pair puts the top directory under this
		// collection's owner, so the first folder created is the one returned.
		var queue = new Queue<KeyValuePair<PdfPortfolioFolder, DirectoryInfo>>();
		queue.Enqueue(new KeyValuePair<PdfPortfolioFolder, DirectoryInfo>(owner, info));

		while (queue.Count > 0)
		{
			var pair = queue.Dequeue();
			// Adds through the parent's own collection so that subfolders land under their
			// portfolio parent rather than in this collection.
			var folder = pair.Key.Folders.AddDirectory(rootFolder.AllocateNumber(), pair.Value, embeddedFilesTree);

			// Set return value if first.
			if (firstFolder == null)
				firstFolder = folder;

			// Queue subfolders as children if any.
			var subfolders = pair.Value.GetDirectories();
			for (var i = 0; i < subfolders.Length; i++)
				queue.Enqueue(new KeyValuePair<PdfPortfolioFolder, DirectoryInfo>(folder, subfolders[i]));
		}

		return firstFolder;
	}

	/// <summary>
	/// Links the folder before copying the dates and embedding the files. Each file is keyed by its
	/// name and the folder number, so files with the same name in different folders do not collide.
	/// Subdirectories are not visited here.
	/// </summary>
	private PdfPortfolioFolder AddDirectory(int folderId, DirectoryInfo info, PdfEmbeddedFileSpecificationTree embeddedFilesTree)
	{
		var folder = PdfPortfolioFolder.CreateFolder(folderId, info.Name);
		Insert(Count, folder);

		// Set CreationDate and ModificationDate.
		folder.CreationDate = info.CreationTime;
		folder.ModificationDate = info.LastWriteTime;

		// Add files.
		foreach (var fileInfo in info.GetFiles())
			embeddedFilesTree.Add(PdfEmbeddedFileSpecificationTree.CreateKey(fileInfo.Name, folderId), PdfFileSpecification.CreateFromFile(fileInfo));

		return folder;
	}

	/// <inheritdoc/>
	private protected override PdfPortfolioFolder ConvertFromBasicObject(PdfBasicObject obj) => throw new NotSupportedException();

	/// <inheritdoc/>
	private protected override PdfBasicObject ConvertToBasicObject(PdfPortfolioFolder e) => throw new NotSupportedException();

	/// <inheritdoc/>
	private protected override PdfPortfolioFolder GetItemAt(int index)
	{
		// Checked up front, so the fall-through return of null is reached only if the list changes
		// during the walk.
		if (index < 0 || index >= Count)
			throw new ArgumentOutOfRangeException(nameof(index), index, FormatHelpers.FormatPairValues(0, Count - 1));

		var enumerator = GetEnumerator();
		while (enumerator.MoveNext())
			if (enumerator.GetIndex() == index)
				return enumerator.Current;

		return null;
	}

	/// <inheritdoc/>
	private protected override void SetItemAt(int index, PdfPortfolioFolder value) => throw new NotSupportedException(ResourceStrings.ResolveString(1898148827));

	/// <inheritdoc/>
	private protected override void InsertItem(int index, PdfPortfolioFolder value)
	{
		Guard.ThrowIfNull(value, nameof(value));

		// Only support inserting at the end of the collection.
		if (index != Count)
			throw new NotSupportedException(ResourceStrings.ResolveString(1898148827));

		// An already owned folder is refused rather than moved, because relinking it would leave
		// it in two lists.
		owner.EnsureEditable();

		if (value.IsOwnedByPortfolio())
			throw new ArgumentException(FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898103724), new object[] { value.Name }), nameof(value));

		// Insert into the linked list.
		Insert(index, value);
	}

	private void Insert(int index, PdfPortfolioFolder item)
	{
		if (index == 0)
		{
			InsertFirst(item);
		}
		else
		{
			var previous = GetItemAt(index - 1);
			InsertLinked(item, previous);
		}
	}

	/// <inheritdoc/>
	private protected override void RemoveItemAt(int index)
	{
		// The folder's embedded files are removed before it is unlinked. Unlinking needs the
		// predecessor, which costs a second walk of the list.
		if (index < 0 || index >= Count)
			throw new ArgumentOutOfRangeException(nameof(index), index, FormatHelpers.FormatPairValues(0, Count - 1));

		owner.EnsureEditable();

		var item = GetItemAt(index);
		item.RemoveEmbeddedFiles(true);

		if (index == 0)
		{
			RemoveFirst();
		}
		else
		{
			var previous = GetItemAt(index - 1);
			RemoveLinked(previous);
		}
	}

	/// <inheritdoc/>
	private protected override bool RemoveItem(PdfPortfolioFolder value)
	{
		// A folder that belongs to another parent returns false rather than throwing.
		Guard.ThrowIfNull(value, nameof(value));

		// Check if explicitly owned by this collection.
		if (!ReferenceEquals(value.ParentReference, owner))
			return false;

		owner.EnsureEditable();

		value.RemoveEmbeddedFiles(true);

		// If the owner's head pointer is this folder, it is the first child and has no predecessor
		// sibling.
		if (ReferenceEquals(owner.PrevReference, value))
		{
			RemoveFirst();
		}
		else
		{
			var previous = value.GetPreviousSibling();
			RemoveLinked(previous);
		}

		return true;
	}

	/// <inheritdoc/>
	private protected override void ClearItems()
	{
		// An empty collection returns early, so it neither requires an editable owner nor bumps
		// the version.
		if (Count == 0)
			return;

		owner.EnsureEditable();

		// Removes the embedded files of the owner's subtree. False is passed here while single
		// removals pass true; the meaning of the flag is not visible from this code.
		owner.RemoveEmbeddedFiles(false);

		// Every node is cleared so that detached folders no longer count as owned and can be added
		// again elsewhere.
		var item = owner.PrevReference;
		while (item != null)
		{
			var next = item.NextReference;

			item.NextReference = null;
			item.ParentReference = null;

			item = next;
		}
		owner.PrevReference = null;

		SetCachedCount(0);
		version++;
	}

	/// <inheritdoc/>
	private protected override int IndexOfItem(PdfPortfolioFolder value)
	{
		// The parent check rejects folders from other collections without walking the list.
		if (!ContainsItem(value))
			return -1;

		var enumerator = new Enumerator(this);
		while (enumerator.MoveNext())
			if ((object)enumerator.Current == (object)value)
				return enumerator.GetIndex();

		return -1;
	}

	/// <inheritdoc/>
	private protected override bool ContainsItem(PdfPortfolioFolder value)
	{
		Guard.ThrowIfNull(value, nameof(value));

		return ReferenceEquals(value.ParentReference, owner);
	}

	/// <inheritdoc/>
	private protected override void CopyItemsTo(PdfPortfolioFolder[] array, int arrayIndex)
	{
		PdfCollection.ValidateCopyToArguments(array, arrayIndex, Count);

		var enumerator = new Enumerator(this);
		while (enumerator.MoveNext())
			array[arrayIndex + enumerator.GetIndex()] = enumerator.Current;
	}

	/// <summary>
	/// Returns an enumerator that iterates through the collection.
	/// </summary>
	public Enumerator GetEnumerator() => new Enumerator(this);

	/// <inheritdoc/>
	private protected override IEnumerator<PdfPortfolioFolder> GetGenericEnumerator() => GetEnumerator();

	/// <summary>
	/// The new node is written before the cached count is read, and the count is read before the
	/// version changes. Reading Count is O(1) here unless no count has been cached yet.
	/// </summary>
	private void InsertFirst(PdfPortfolioFolder item)
	{
		// Insert new node.
		var second = owner.PrevReference;
		owner.PrevReference = item;
		item.NextReference = second;
		item.ParentReference = owner;

		// Enumeration and original item order is now invalid.
		var count = Count + 1;
		SetCachedCount(count);
		version++;
	}

	/// <summary>
	/// The caller must pass a predecessor that is already in this list; the new node is spliced in
	/// directly after it.
	/// </summary>
	private void InsertLinked(PdfPortfolioFolder item, PdfPortfolioFolder previous)
	{
		// Insert new node.
		var next = previous.NextReference;
		previous.NextReference = item;
		item.NextReference = next;
		item.ParentReference = owner;

		// Enumeration and original item order is now invalid.
		var count = Count + 1;
		SetCachedCount(count);
		version++;
	}

	/// <summary>
	/// Assumes the list is not empty; callers check the index or the owner's head pointer first.
	/// </summary>
	private void RemoveFirst()
	{
		// Remove node.
		var previous = owner.PrevReference;
		owner.PrevReference = previous.NextReference;

		// Disconnect node from the rest of the collection.
		previous.NextReference = null;
		previous.ParentReference = null;

		// Enumeration and original item order is now invalid.
		if (cachedCount != -1)
			SetCachedCount(cachedCount - 1);
		version++;
	}

	/// <summary>
	/// The removed node is the one after the given predecessor, so the predecessor must have a next
	/// node.
	/// </summary>
	private void RemoveLinked(PdfPortfolioFolder previous)
	{
		// Remove node.
		var item = previous.NextReference;
		previous.NextReference = item.NextReference;

		// Disconnect node from the rest of the collection.
		item.NextReference = null;
		item.ParentReference = null;

		// Enumeration and original item order is now invalid.
		if (cachedCount != -1)
			SetCachedCount(cachedCount - 1);
		version++;
	}

	/// <summary>
	/// Enumerates the elements of PdfPortfolioFolderCollection.
	/// </summary>
	public struct Enumerator : IEnumerator<PdfPortfolioFolder>
	{
		/// <summary>The collection being enumerated.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfPortfolioFolderCollection collection;
		/// <summary>
		/// Version is used to detect changes in the enumerated collection.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int version;
		/// <summary>The index within the collection of the current object.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int index;
		/// <summary>The current object.</summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPortfolioFolder current;

		internal Enumerator(PdfPortfolioFolderCollection collection)
		{
			this.collection = collection;
			version = collection.version;
			index = -1;
			current = null;
		}

		internal int GetIndex() => index;

		/// <inheritdoc/>
		public PdfPortfolioFolder Current => current;

		/// <summary>Moving to the next item.</summary>
		public bool MoveNext()
		{
			// Any insert, remove or clear bumps the collection version, so an enumerator created
			// before it fails on its next move instead of following broken links.
			if (version != collection.version)
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898152236));

			// A null current item means either "not started" (index -1) or "already past the end".
			// Once past the end, later calls return false without moving the index again.
			if (current == null)
			{
				if (index == -1)
					current = collection.owner.PrevReference;
				else
					return false;
			}
			else
			{
				current = current.NextReference;
			}

			// The index also moves on the final failing step, which is what lets Count and
			// CopyItemsTo read it as a length.
			index++;
			return current != null;
		}

		/// <summary>No resources to release.</summary>
		public void Dispose() { } // No resources to release.

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current
		{
			get
			{
				// Throws before the first move and after the end, matching the non-generic
				// IEnumerator contract.
				if (index == -1 || index == collection.Count)
					throw new InvalidOperationException(ResourceStrings.ResolveString(1898152296));

				return Current;
			}
		}

		/// <inheritdoc/>
		void IEnumerator.Reset()
		{
			if (version != collection.version)
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898152236));

			index = -1;
			current = null;
		}
	}
}
