/*
 * Represents one folder of a PDF portfolio by wrapping an indirect PDF dictionary, and keeps the
 * folders in a tree built from three links per folder: Parent, Child (the first subfolder) and
 * Next (the following sibling). PdfPortfolioFolderCollection edits those links. This class reads
 * them to find a folder's previous sibling, to search the tree by id, and to decide portfolio
 * membership by climbing Parent links up to the document's portfolio root. Folder ids come from
 * free-id ranges stored on the folder whose GetNextFreeId is called, and the collection always
 * calls it on the root. Removing a folder deletes the embedded files keyed to any folder id in its
 * subtree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios
{
	internal sealed class PdfPortfolioFolder : PdfObject
	{
		#region Static

		#region Fields

		/// <summary>
		/// ID and Name are required entries. The Id getter casts the ID entry without a null check,
		/// and both creation methods set it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo IDEntryInfo = new PdfDictionaryEntryInfo("ID", PdfValueTypes.Number, version: PdfVersion.PDF_2_0, options: PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo NameEntryInfo = new PdfDictionaryEntryInfo("Name", PdfValueTypes.String, version: PdfVersion.PDF_2_0, options: PdfValueOptions.Required);

		/// <summary>
		/// Parent, Child and Next are indirect references to other folder dictionaries and together
		/// form the tree. Child names only the first subfolder, and the rest are reached through
		/// Next.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ParentEntryInfo = new PdfDictionaryEntryInfo("Parent", PdfValueTypes.Dictionary, version: PdfVersion.PDF_2_0, options: PdfValueOptions.Indirect);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ChildEntryInfo = new PdfDictionaryEntryInfo("Child", PdfValueTypes.Dictionary, version: PdfVersion.PDF_2_0, options: PdfValueOptions.Indirect);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo NextEntryInfo = new PdfDictionaryEntryInfo("Next", PdfValueTypes.Dictionary, version: PdfVersion.PDF_2_0, options: PdfValueOptions.Indirect);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo DescEntryInfo = new PdfDictionaryEntryInfo("Desc", PdfValueTypes.String, version: PdfVersion.PDF_2_0, options: PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo CreationDateEntryInfo = new PdfDictionaryEntryInfo("CreationDate", PdfValueTypes.String, version: PdfVersion.PDF_2_0, options: PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ModDateEntryInfo = new PdfDictionaryEntryInfo("ModDate", PdfValueTypes.String, version: PdfVersion.PDF_2_0, options: PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ThumbEntryInfo = new PdfDictionaryEntryInfo("Thumb", PdfValueTypes.Stream, version: PdfVersion.PDF_2_0, options: PdfValueOptions.Optional);

		/// <summary>
		/// Free holds the free id ranges as a flat array of pairs, minimum then maximum, which
		/// GetNextFreeId reads and updates.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo FreeEntryInfo = new PdfDictionaryEntryInfo("Free", PdfValueTypes.Array, version: PdfVersion.PDF_2_0, options: PdfValueOptions.Optional);

		#endregion

		#region Constructors

		/// <summary>
		/// Registers a factory that wraps a dictionary in a PdfPortfolioFolder, so that link
		/// entries read back from a dictionary can be turned into folder objects.
		/// </summary>
		static PdfPortfolioFolder() => RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfPortfolioFolder(dictionary)));

		#endregion

		#region Methods

		/// <summary>
		/// The Name setter throws on a null or empty name, so a folder made here always has a
		/// non-empty name.
		/// </summary>
		internal static PdfPortfolioFolder Create(int id, string name) => new PdfPortfolioFolder(PdfDictionary.CreateIndirect())
		{
			Id = id,
			Name = name
		};

		/// <summary>
		/// The root gets id 0 and writes its name directly into the dictionary, bypassing the Name
		/// setter's empty-string check. When no Free entry exists, GetNextFreeId starts at 1, so id
		/// 0 is not handed out again.
		/// </summary>
		internal static PdfPortfolioFolder CreateRoot() => new PdfPortfolioFolder(PdfDictionary.CreateIndirect())
		{
			Id = 0,
			dictionary =
			{
				[NameEntryInfo] = PdfString.EmptyLiteral
			}
		};
		#endregion

		#endregion

		#region Instance

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDictionary dictionary;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPortfolioFieldValueDictionary portfolioFieldValues;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPortfolioFileCollection files;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfPortfolioFolderCollection folders;
		#endregion

		#region Constructors

		/// <summary>
		/// Attaching this wrapper to its dictionary lets GetOrCreateAttachedObject on that
		/// dictionary return this same instance. The ReferenceEquals tests on folders, here and in
		/// the collection, compare such instances.
		/// </summary>
		private PdfPortfolioFolder(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;

			this.dictionary.AttachedObject = this;
		}

		#endregion

		#region Properties

		internal override PdfBasicCollection Source => (PdfBasicCollection)dictionary;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override PdfDictionary Dictionary => dictionary;

		/// <summary>
		/// The document is reached through the attached object of the dictionary's Root. A folder
		/// without one yields null here and also in Portfolio.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfDocument Document => (PdfDocument)dictionary.Root?.AttachedObject;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfPortfolio Portfolio => Document?.Portfolio;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsInPortfolio
		{
			// Climbs ParentEntry links to the topmost ancestor and is true only if that ancestor
			// is the portfolio's root folder. A detached folder, or one whose document has no
			// portfolio, gives false.
			get
			{
				PdfPortfolioFolder parentEntry = this;
				var parentEntryEntry = parentEntry.ParentEntry;

				while (parentEntryEntry != null)
				{
					parentEntry = parentEntryEntry;
					parentEntryEntry = parentEntry.ParentEntry;
				}

				return ReferenceEquals(parentEntry, Portfolio?.RootFolder);
			}
		}

		/// <summary>
		/// Membership is checked before AddRootFolderIfNeeded is called, so a folder outside the
		/// portfolio throws without changing anything.
		/// </summary>
		internal void VerifyIsInPortfolioAndAddRootFolderIfNeeded()
		{
			if (!IsInPortfolio)
				throw new NotSupportedException(Messages.Format("The PdfPortfolioFolder '{0}' is not in the PDF portfolio.", Name));

			Portfolio.AddRootFolderIfNeeded();
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsRootFolder => ReferenceEquals(Portfolio?.RootFolder, this);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int Id
		{
			get => ((PdfInteger)dictionary[IDEntryInfo]).Value;
			private set => dictionary[IDEntryInfo] = PdfInteger.Create(value);
		}

		public string Name
		{
			get => dictionary[NameEntryInfo].ToString();
			set
			{
				if (string.IsNullOrEmpty(value))
					throw new ArgumentNullException(nameof(value), "Argument cannot be null or empty.");

				dictionary[NameEntryInfo] = PdfString.Create(value);
			}
		}

		/// <summary>
		/// This is the raw Parent link, which, unlike Parent, also returns the root folder.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfPortfolioFolder ParentEntry
		{
			get => ((PdfDictionary)dictionary[ParentEntryInfo])?.GetOrCreateAttachedObject<PdfPortfolioFolder>();
			set => dictionary[ParentEntryInfo] = value?.dictionary.AsSettable(false);
		}

		/// <summary>
		/// Top-level folders link to the root folder, which is hidden here by returning null, so
		/// callers see them as having no parent.
		/// </summary>
		public PdfPortfolioFolder Parent
		{
			get
			{
				var parentEntry = ParentEntry;

				if (parentEntry?.IsRootFolder == true)
					return null;

				return parentEntry;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfPortfolioFolder Child
		{
			get => ((PdfDictionary)dictionary[ChildEntryInfo])?.GetOrCreateAttachedObject<PdfPortfolioFolder>();
			set => dictionary[ChildEntryInfo] = value?.dictionary.AsSettable(false);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfPortfolioFolder Next
		{
			get => ((PdfDictionary)dictionary[NextEntryInfo])?.GetOrCreateAttachedObject<PdfPortfolioFolder>();
			set => dictionary[NextEntryInfo] = value?.dictionary.AsSettable(false);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Walks the parent's sibling chain, starting from its first child, until it finds the
		/// folder whose Next is this one. Returns null for a folder without a parent, for the first
		/// child, and when the chain does not contain this folder. The cost grows with the number
		/// of siblings before this one.
		/// </summary>
		internal PdfPortfolioFolder GetPrevious()
		{
			PdfPortfolioFolder parent = ParentEntry;

			if (parent == null)
				return null;

			PdfPortfolioFolder current = parent.Child;

			while (current != null)
			{
				var next = current.Next;

				if (ReferenceEquals(next, this))
					return current;

				current = next;
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Created on first use over this folder's own dictionary.
		/// </summary>
		public PdfPortfolioFieldValueDictionary PortfolioFieldValues => portfolioFieldValues ??= new PdfPortfolioFieldValueDictionary(dictionary);

		public string Description
		{
			get => dictionary[DescEntryInfo]?.ToString();
			set => dictionary[DescEntryInfo] = PdfString.CreateOrNull(value);
		}

		public DateTimeOffset? CreationDate
		{
			get => PdfStringHelper.ToDate((PdfString)dictionary[CreationDateEntryInfo]);
			set => dictionary[CreationDateEntryInfo] = PdfStringHelper.ToPdfString(value);
		}

		public DateTimeOffset? ModificationDate
		{
			get => PdfStringHelper.ToDate((PdfString)dictionary[ModDateEntryInfo]);
			set => dictionary[ModDateEntryInfo] = PdfStringHelper.ToPdfString(value);
		}

		public PdfImage Thumbnail
		{
			// The thumbnail is stored as the image's stream and read back by wrapping that
			// stream's dictionary.
			get => ((PdfStream)dictionary[ThumbEntryInfo])?.Dictionary.GetOrCreateAttachedObject<PdfImage>();
			set => dictionary[ThumbEntryInfo] = value?.Dictionary.Stream;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfIntegerCollection Free
		{
			get => ((PdfArray)dictionary[FreeEntryInfo])?.GetOrCreateAttachedObject<PdfIntegerCollection>();
			set => dictionary[FreeEntryInfo] = value?.Items.AsSettable(true);
		}

		public PdfPortfolioFileCollection Files => files ??= new PdfPortfolioFileCollection(this);

		public PdfPortfolioFolderCollection Folders => folders ??= new PdfPortfolioFolderCollection(this);

		public override string ToString() => Name + " (ID = " + Id + ")";

		/// <summary>
		/// Searches breadth-first. Each queue entry is the head of a sibling chain walked through
		/// Next, and every child found is queued as the head of a new chain. Because the walk
		/// starts at this folder's own chain, its following siblings and their subtrees are
		/// searched too; started on the root, this covers the whole tree. Returns null when no
		/// folder has the id.
		/// </summary>
		internal PdfPortfolioFolder GetFolderFromId(int folderId)
		{
			var folders = new Queue<PdfPortfolioFolder>();
			folders.Enqueue(this);

			while (folders.Count > 0)
			{
				for (var folder = folders.Dequeue(); folder != null; folder = folder.Next)
				{
					if (folder.Id == folderId)
						return folder;

					var folderChild = folder.Child;

					if (folderChild != null)
						folders.Enqueue(folderChild);
				}
			}

			return null;
		}

		internal void RemoveFilesAndResetInitialFileNameIfNeeded(bool includeCurrent = true)
		{
			// Collects the ids of this folder and every descendant, but not of its following
			// siblings; the first id added is always this folder's own.
			var folderIds = new List<int> { Id };
			var folders = new Queue<PdfPortfolioFolder>();
			// Child may be null; the loop then ends at once and only this folder's own id is
			// collected.
			folders.Enqueue(Child);

			while (folders.Count > 0)
			{
				for (var folder = folders.Dequeue(); folder != null; folder = folder.Next)
				{
					folderIds.Add(folder.Id);

					var folderChild = folder.Child;

					if (folderChild != null)
						folders.Enqueue(folderChild);
				}
			}

			// Index 0 holds this folder's own id. Dropping it keeps this folder's files and
			// removes only those of its descendants.
			if (!includeCurrent)
				folderIds.RemoveAt(0);

			// Sorting lets BinarySearch test each key's folder id. For example, ids [0, 7, 3]
			// become [0, 3, 7], and a key whose folder id is 3 is then matched.
			folderIds.Sort();

			// Keys are gathered during the enumeration and removed only after it finishes, so the
			// tree is not changed while it is being walked.
			var keysToRemove = new List<PdfString>();
			var embeddedFiles = Document.EmbeddedFiles;

			foreach (var entry in embeddedFiles)
			{
				var key = entry.Key;

				if (folderIds.BinarySearch(PdfEmbeddedFileSpecificationTree.GetPortfolioFolderIdFromKey(key)) >= 0)
					keysToRemove.Add(key);
			}

			for (var i = 0; i < keysToRemove.Count; i++)
				embeddedFiles.Remove(keysToRemove[i]);

			var portfolio = Portfolio;
			var initialFileName = portfolio.InitialFileName;

			// If the portfolio's initial file belonged to one of the collected folders, the
			// initial file name is cleared.
			if (initialFileName != null && folderIds.BinarySearch(PdfEmbeddedFileSpecificationTree.GetPortfolioFolderIdFromKey(initialFileName)) >= 0)
				portfolio.InitialFileName = null;
		}

		internal int GetNextFreeId()
		{
			int id;
			var free = Free;

			// Free is read as pairs, so whenever any entry exists, free[1] is taken as the maximum
			// of the first range.
			if (free != null && free.Count > 0)
			{
				// For example, if free is [12, 15, 20, 40] then id is 12
				// and the new ranges are [13, 15], [20, 40].
				var min = free[0];
				var max = free[1];

				id = min;

				// Increment minimum id in range.
				min++;

				// If new min is greater than max then move on
				// to next range, otherwise simply store new min.
				if (min <= max)
				{
					free[0] = min;
				}
				else
				{
					// Remove [min, max].
					free.RemoveAt(1);
					free.RemoveAt(0);

					// If there are no other ranges to free then add max int range.
					if (free.Count == 0)
					{
						// For example, free [5, 5] returns 5, leaves an empty list, and is then
						// refilled as [6, int.MaxValue - 1].
						free.Add(min);
						free.Add(int.MaxValue - 1);
					}
				}
			}
			else
			{
				// With no Free entry, or an empty one, id 1 is returned and Free becomes [2,
				// int.MaxValue - 1]. Assigning Free writes the array into the dictionary.
				id = 1;
				free ??= new PdfIntegerCollection(PdfArray.Create(2), null);
				free.Add(2);
				free.Add(int.MaxValue - 1);
				Free = free;
			}

			return id;
		}
		#endregion
	}
}
