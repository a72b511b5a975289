/*
 * Wraps a PDF dictionary that describes one folder of a PDF portfolio and links it into a tree of
 * folders. The tree is kept in the dictionaries themselves: each folder points to its parent, and
 * through the Child entry (read by PrevReference) to its first child. Siblings are chained through
 * NextReference. Each folder carries a number that ties embedded file entries to it, and
 * AllocateNumber hands out numbers from ranges kept in the folder's FileIndex entry. Edits go
 * through EnsureEditable, which requires the parent chain to end at the portfolio's root.
 * RemoveEmbeddedFiles deletes the files of a folder's subtree from the document.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios
{
    public sealed partial class PdfPortfolioFolder : PdfObject
    {
        /// <summary>
        /// Each descriptor gives a dictionary key with its expected type and requirement. D holds
        /// the folder number that embedded file keys are matched against.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor SuffixKey = new PdfEntryDescriptor("D", PdfObjectType.Number, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Required, default(PdfEntryRequirement?));
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor NameKey = new PdfEntryDescriptor("N", PdfObjectType.String, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Required, default(PdfEntryRequirement?));
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor ParentKey = new PdfEntryDescriptor("Parent", PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Indirect, default(PdfEntryRequirement?));
        /// <summary>
        /// Child holds the first child folder and is exposed through PrevReference.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor FirstKey = new PdfEntryDescriptor("Child", PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Indirect, default(PdfEntryRequirement?));
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor NextKey = new PdfEntryDescriptor("Next", PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Indirect, default(PdfEntryRequirement?));
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor DescriptionKey = new PdfEntryDescriptor("Desc", PdfObjectType.String, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, default(PdfEntryRequirement?));
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor CreationDateKey = new PdfEntryDescriptor("CreationDate", PdfObjectType.String, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, default(PdfEntryRequirement?));
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor ModificationDateKey = new PdfEntryDescriptor("ModDate", PdfObjectType.String, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, default(PdfEntryRequirement?));
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor ThumbnailKey = new PdfEntryDescriptor("Thumb", PdfObjectType.Stream, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, default(PdfEntryRequirement?));
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor FileIndexesKey = new PdfEntryDescriptor("FileIndex", PdfObjectType.Array, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, default(PdfEntryRequirement?));

        /// <summary>
        /// Created on first access to Files and reused afterwards.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfPortfolioFileCollection files;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfPortfolioFolderCollection folders;

        /// <summary>
        /// Registers PortfolioFolderFactory so PdfBasicCollection can turn a PdfDictionary into a
        /// PdfPortfolioFolder.
        /// </summary>
        static PdfPortfolioFolder()
        {
            PdfBasicCollection.RegisterFactory(ObjectFactoryRegistry.ForDictionary<PdfPortfolioFolder>(
                new Func<PdfDictionary, PdfPortfolioFolder>(PortfolioFolderFactory.Instance.Create)));
        }

        private PdfPortfolioFolder(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;

            // Keeping the wrapper in the dictionary's State lets GetFolder hand back this same
            // object instead of creating another.
            this.dictionary.State = this;
        }

        internal override PdfBasicCollection Source
        {
            get { return dictionary; }
        }

        [SpecialName]
        internal override PdfDictionary GetDictionary()
        {
            return dictionary;
        }

        internal static PdfPortfolioFolder CreateFolder(int suffix, string name)
        {
            // Creates a new indirect dictionary and sets the number and name; the name must not be
            // null or empty.
            var folder = new PdfPortfolioFolder(PdfDictionary.CreateIndirect(0));
            
            folder.SetNumber(suffix);
            folder.Name = name;
            
            return folder;
        }

        internal static PdfPortfolioFolder CreateRoot()
        {
            var root = new PdfPortfolioFolder(PdfDictionary.CreateIndirect(0));

            root.SetNumber(0);
            // The root's name is written directly as an empty string, because the Name setter
            // rejects empty values.
            root.dictionary.SetEntry(NameKey, PdfString.Empty);

            return root;
        }

        internal PdfDocument GetDocument()
        {
            // The document is reached through the dictionary that contains this one; a folder
            // contained nowhere yields null.
            return (PdfDocument) dictionary.ContainingDictionary?.State;
        }

        internal PdfPortfolio GetPortfolio()
        {
            return GetDocument()?.Portfolio;
        }

        internal bool IsOwnedByPortfolio()
        {
            PdfPortfolioFolder folder = this;
            // Follows Parent entries up to the topmost folder.
            for (PdfPortfolioFolder parent = folder.ParentReference; parent != null; parent = folder.ParentReference)
                folder = parent;

            // The folder counts as owned only when that topmost folder is the portfolio's root.
            // With no document or portfolio, the comparison is against null and fails.
            return folder == GetPortfolio()?.GetRoot();
        }

        internal void EnsureEditable()
        {
            // A detached folder throws NotSupportedException that includes its name. Otherwise the
            // portfolio's DetachFolder is called before the caller makes any change.
            if (!IsOwnedByPortfolio())
                throw new NotSupportedException(MessageFormatter.FormatInvariant(StringTable.ResolveString(1898106315), new object[] { Name }));

            GetPortfolio().DetachFolder();
        }

        internal bool IsPortfolioRoot()
        {
            return GetPortfolio()?.GetRoot() == this;
        }

        internal int GetNumber()
        {
            // The D entry is read as a PdfInteger; the root's is 0.
            return ((PdfInteger) dictionary.GetEntry(SuffixKey)).Value;
        }

        private void SetNumber(int value)
        {
            dictionary.SetEntry(SuffixKey, PdfInteger.Create(value));
        }

        public string Name
        {
            get { return dictionary.GetEntry(NameKey).ToString(); }

            set
            {
                // Null and empty names both throw ArgumentNullException.
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException(nameof(value), StringTable.ResolveString(1898153510));

                dictionary.SetEntry(NameKey, PdfString.Create(value));
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfPortfolioFolder ParentReference
        {
            get { return GetFolder(dictionary.GetEntry(ParentKey)); }
            // Stores the writable form of the parent's dictionary, not the wrapper.
            set { dictionary.SetEntry(ParentKey, value?.dictionary.GetWritable(false)); }
        }

        private static PdfPortfolioFolder GetFolder(object entry)
        {
            var entryDictionary = entry as PdfDictionary;
            if (entryDictionary == null)
                return null;

            // Reuses the wrapper kept in State and creates one only for a dictionary that has none
            // yet. An entry that is not a dictionary gives null.
            return entryDictionary.State as PdfPortfolioFolder ?? new PdfPortfolioFolder(entryDictionary);
        }

        public PdfPortfolioFolder Parent
        {
            get
            {
                PdfPortfolioFolder parent = ParentReference;
                // The portfolio root is hidden, so a top-level folder reports no parent even
                // though ParentReference still points to the root.
                if (parent != null && parent.IsPortfolioRoot())
                    parent = null;

                return parent;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfPortfolioFolder PrevReference
        {
            // This reads the Child entry, which is the first folder in the child chain.
            get { return GetFolder(dictionary.GetEntry(FirstKey)); }
            set { dictionary.SetEntry(FirstKey, value?.dictionary.GetWritable(false)); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfPortfolioFolder NextReference
        {
            get { return GetFolder(dictionary.GetEntry(NextKey)); }
            set { dictionary.SetEntry(NextKey, value?.dictionary.GetWritable(false)); }
        }

        internal PdfPortfolioFolder GetPreviousSibling()
        {
            // Siblings form a singly linked chain from the parent's first child, so the previous
            // one is found by walking forward until Next points here.
            PdfPortfolioFolder parent = ParentReference;
            if (parent == null)
                return null;

            PdfPortfolioFolder first = parent.PrevReference;
            // The first child has no previous sibling.
            if (first == this)
                return null;

            while (first != null)
            {
                PdfPortfolioFolder next = first.NextReference;
                if (next == this)
                    return first;

                first = next;
            }

            // Reached when this folder is not in its parent's chain.
            return null;
        }

        public PdfPortfolioFieldValueDictionary PortfolioFieldValues
        {
            // Created on first access, over this folder's dictionary.
            get { return fieldValues ??= new PdfPortfolioFieldValueDictionary(dictionary); }
        }

        public string Description
        {
            get { return dictionary.GetEntry(DescriptionKey)?.ToString(); }
            set { dictionary.SetEntry(DescriptionKey, PdfString.CreateOrNull(value)); }
        }

        public DateTimeOffset? CreationDate
        {
            // Dates are stored as PDF date strings and converted on each read and write.
            get { return PdfDateConverter.ToDateTimeOffset((PdfString) dictionary.GetEntry(CreationDateKey)); }
            set { dictionary.SetEntry(CreationDateKey, PdfDateConverter.ToPdfString(value)); }
        }

        public DateTimeOffset? ModificationDate
        {
            get { return PdfDateConverter.ToDateTimeOffset((PdfString) dictionary.GetEntry(ModificationDateKey)); }
            set { dictionary.SetEntry(ModificationDateKey, PdfDateConverter.ToPdfString(value)); }
        }

        public PdfImage Thumbnail
        {
            // There is only a setter; it stores the image's stream, or null when value is null.
            set { dictionary.SetEntry(ThumbnailKey, value?.GetDictionary().Stream); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfNumberArrayList FileIndexes
        {
            get
            {
                var array = dictionary.GetEntry(FileIndexesKey) as PdfArray;
                // Returns null when there is no FileIndex array; otherwise each read gives a new
                // list wrapper over the stored array.
                return array == null ? null : new PdfNumberArrayList(array, (PdfArrayOwner) null);
            }
            // Stores the writable form of the list's array.
            set { dictionary.SetEntry(FileIndexesKey, value?.GetArray().GetWritable(true)); }
        }

        public PdfPortfolioFileCollection Files
        {
            // Created on first access and reused afterwards.
            get { return files ??= new PdfPortfolioFileCollection(this); }
        }

        public PdfPortfolioFolderCollection Folders
        {
            get { return folders ??= new PdfPortfolioFolderCollection(this); }
        }

        public override string ToString()
        {
            // A folder named Reports with number 3 prints as Reports (3).
            return Name + " (" + GetNumber().ToString() + ")";
        }

        /// <summary>
        /// Breadth-first search. Each dequeued folder is followed along its Next chain, and each
        /// folder's first child is queued so its chain is searched later.
        /// </summary>
        internal PdfPortfolioFolder FindFolderByNumber(int suffix)
        {
            var queue = new Queue<PdfPortfolioFolder>();
            queue.Enqueue(this);

            PdfPortfolioFolder folder;
            while (queue.Count > 0)
            {
                // Because this starts at this folder, its later siblings and their subtrees are
                // searched too.
                for (folder = queue.Dequeue(); folder != null; folder = folder.NextReference)
                {
                    if (folder.GetNumber() == suffix)
                        return folder;

                    PdfPortfolioFolder child = folder.PrevReference;
                    if (child != null)
                        queue.Enqueue(child);
                }
            }

            return null;
        }
        
        internal void RemoveEmbeddedFiles(bool removeRoot)
        {
            // Calculate suffixes of embedded file specs to be removed.

            var suffixes = new List<int>();
            // This folder's number is added first, so it can be dropped by position below.
            suffixes.Add(GetNumber());
            
            var queue = new Queue<PdfPortfolioFolder>();
            // Starting from the first child keeps this folder's own siblings out of the collected
            // numbers.
            PdfPortfolioFolder firstChild = PrevReference;
            if (firstChild != null)
                queue.Enqueue(firstChild);
            while (queue.Count > 0)
            {
                for (PdfPortfolioFolder folder = queue.Dequeue(); folder != null; folder = folder.NextReference)
                {
                    suffixes.Add(folder.GetNumber());
                    
                    PdfPortfolioFolder child = folder.PrevReference;
                    if (child != null)
                        queue.Enqueue(child);
                }
            }

            // The first number collected is always this folder's own, since it is added first.
            if (!removeRoot)
                suffixes.RemoveAt(0);

            // Sorted so the membership checks below can use BinarySearch.
            suffixes.Sort();

            // Remove embedded file specs of these folders.

            var removedTreeNames = new List<PdfString>();
            PdfEmbeddedFileSpecificationTree embeddedFiles = GetDocument().EmbeddedFiles;
            
            // Matching keys are collected first and removed in a second loop, so the tree is not
            // changed while it is being enumerated.
            foreach (KeyValuePair<PdfString, PdfFileSpecification> pair in embeddedFiles)
            {
                PdfString treeName = pair.Key;
                // A key belongs to a removed folder when its parsed index is among the collected
                // numbers.
                if (suffixes.BinarySearch(PdfEmbeddedFileSpecificationTree.ParseIndex(treeName)) >= 0)
                    removedTreeNames.Add(treeName);
            }
            
            for (int i = 0; i < removedTreeNames.Count; i++)
                embeddedFiles.Remove(removedTreeNames[i]);
            
            // Remove initial view if it points to a removed file.

            PdfPortfolio portfolio = GetPortfolio();

            PdfString initialView = portfolio.InitialFileName;
            // The portfolio's initial file is cleared when its key index is among the collected
            // numbers.
            if (initialView != null && suffixes.BinarySearch(PdfEmbeddedFileSpecificationTree.ParseIndex(initialView)) >= 0)
                portfolio.InitialFileName = null;
        }
        
        /// <summary>
        /// FileIndex holds pairs of next free number and last number of a range. The first pair's
        /// next number is handed out.
        /// </summary>
        internal int AllocateNumber()
        {
            PdfNumberArrayList fileIndexes = FileIndexes;
            if (fileIndexes != null && fileIndexes.Count > 0)
            {
                // With [3, 2147483646], 3 is returned and the first entry becomes 4.
                int fileIndex = fileIndexes[0];
                int lastFileIndex = fileIndexes[1];
                
                int nextFileIndex = fileIndex++;

                if (fileIndex <= lastFileIndex)
                {
                    fileIndexes[0] = fileIndex;
                }
                else
                {
                    // An exhausted range is dropped: [5, 5, 10, 20] returns 5 and leaves [10, 20].
                    fileIndexes.RemoveAt(1);
                    fileIndexes.RemoveAt(0);

                    // If no range remains, a new range starts just after the number handed out:
                    // [5, 5] returns 5 and leaves [6, 2147483646].
                    if (fileIndexes.Count == 0)
                    {
                        fileIndexes.Add(fileIndex);
                        fileIndexes.Add(2147483646);
                    }
                }

                return nextFileIndex;
            }
            else
            {
                // With no FileIndex array, or an empty one, number 1 is handed out and a range
                // starting at 2 is recorded.
                int nextFileIndex = 1;

                if (fileIndexes == null)
                    fileIndexes = new PdfNumberArrayList(PdfArray.Create(2), (PdfArrayOwner) null);

                fileIndexes.Add(2);
                fileIndexes.Add(2147483646);

                // Written back through the setter, so the entry is created in the dictionary when
                // it was missing.
                FileIndexes = fileIndexes;

                return nextFileIndex;
            }
        }

        [Serializable]
        private sealed class PortfolioFolderFactory
        {
            /// <summary>
            /// Single instance whose Create method the static constructor registers.
            /// </summary>
            public static readonly PortfolioFolderFactory Instance = new PortfolioFolderFactory();

            internal PdfPortfolioFolder Create(PdfDictionary dictionary)
            {
                return new PdfPortfolioFolder(dictionary);
            }
        }
    }
}
