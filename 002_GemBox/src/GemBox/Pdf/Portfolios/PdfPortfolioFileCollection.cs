/*
 * Exposes the file specifications of one portfolio folder as a list, while the entries themselves
 * are stored in the document's embedded file tree. An entry belongs to the folder when the index
 * parsed from its tree key equals the folder's number. ItemArray is therefore a filtered cache,
 * rebuilt whenever the tree's modification count differs from the stored version. Editing methods
 * first call EnsureEditable on the folder and then change the tree. Where they also change the
 * cached list by hand, they store the new modification count so the next read does not rebuild.
 * Replacing an item, or inserting anywhere but the end, is not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios
{
    public sealed class PdfPortfolioFileCollection : PdfCollection<PdfFileSpecification>
    {
        /// <summary>
        /// This folder's number selects the entries; the folder also checks editability and
        /// supplies the document and the portfolio.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfPortfolioFolder folder;
        
        /// <summary>
        /// Cached key and specification pairs for this folder, in the tree's enumeration order. The
        /// same list instance is cleared and refilled on each rebuild.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<KeyValuePair<PdfString, PdfFileSpecification>> itemArray = new List<KeyValuePair<PdfString, PdfFileSpecification>>();

        /// <summary>
        /// Tree modification count at which the cache was built; -1 marks a cache for a detached
        /// folder.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int version = -1;

        internal PdfPortfolioFileCollection(PdfPortfolioFolder folder)
            : base(null)
        {
            this.folder = folder;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<KeyValuePair<PdfString, PdfFileSpecification>> ItemArray
        {
            get
            {
                // A folder detached from the portfolio has no files, so the cache is emptied
                // instead of filtering the tree.
                if (folder.IsOwnedByPortfolio())
                {
                    PdfEmbeddedFileSpecificationTree embeddedFiles = folder.GetDocument().EmbeddedFiles;
                    // Rebuild only when the tree changed since the last build, e.g. stored version
                    // 4 against a count of 5 after another Add elsewhere.
                    if (version != embeddedFiles.ModificationCount())
                    {
                        itemArray.Clear();

                        // A key whose parsed index is 3 goes only into the list of the folder
                        // numbered 3.
                        int folderSuffix = folder.GetNumber();

                        foreach (KeyValuePair<PdfString, PdfFileSpecification> item in embeddedFiles)
                            if (PdfEmbeddedFileSpecificationTree.ParseIndex(item.Key) == folderSuffix)
                                itemArray.Add(item);

                        version = embeddedFiles.ModificationCount();
                    }
                }
                else
                {
                    itemArray.Clear();
                    version = -1;
                }

                return itemArray;
            }
        }

        /// <summary>
        /// The collection has no PDF array or dictionary of its own, so the backing accessors below
        /// return null or throw NotSupportedException.
        /// </summary>
        internal override PdfBasicCollection Source
        {
            get { return null; }
        }

        [SpecialName]
        internal override PdfArray GetPdfArray()
        {
            throw new NotSupportedException();
        }

        [SpecialName]
        internal override PdfBackingCollection GetBackingCollection()
        {
            throw new NotSupportedException();
        }

        [SpecialName]
        internal override PdfDictionaryCollection GetDictionaryCollection()
        {
            throw new NotSupportedException();
        }

        [SpecialName]
        internal override bool IsFixedSize()
        {
            return false;
        }

        [SpecialName]
        private protected override bool AllowsDuplicates()
        {
            return false;
        }

        [SpecialName]
        private protected override bool AllowsNullItems()
        {
            return false;
        }

        [SpecialName]
        private protected override object GetSyncRoot()
        {
            return null;
        }

        [SpecialName]
        private protected override int GetCapacity()
        {
            throw new NotSupportedException();
        }

        [SpecialName]
        private protected override int CountItems()
        {
            // Reading ItemArray may rebuild the cache first, so the count reflects the tree's
            // current contents.
            return ItemArray.Count;
        }

        /// <summary>
        /// Creates a named specification with an embedded file and stores it in the tree under a
        /// key built from the name and this folder's number. The cache is not touched here; the
        /// next ItemArray read picks the entry up once the tree's modification count has moved on.
        /// </summary>
        public PdfFileSpecification AddEmpty(string fileSpecificationName)
        {
            folder.EnsureEditable();
            
            PdfFileSpecification item = PdfFileSpecification.CreateWithName(fileSpecificationName);
            item.SetEmbeddedFile();
            PdfString treeName = PdfEmbeddedFileSpecificationTree.CreateKey(fileSpecificationName, folder.GetNumber());
            folder.GetDocument().EmbeddedFiles.Add(treeName, item);

            return item;
        }

        /// <summary>
        /// Create builds the specification from the path and also returns the tree key, which it
        /// derives using this folder's number; the pair is then added to the tree.
        /// </summary>
        public PdfFileSpecification Add(string filePath)
        {
            folder.EnsureEditable();

            PdfEmbeddedFileSpecificationTree embeddedFiles = folder.GetDocument().EmbeddedFiles;

            PdfFileSpecification item = PdfFileSpecification.Create(
                filePath, embeddedFiles, false, folder.GetNumber(), out PdfString treeName);

            embeddedFiles.Add(treeName, item);

            return item;
        }
        
        private protected override PdfFileSpecification ConvertFromBasic(PdfBasicObject item)
        {
            throw new NotSupportedException();
        }
        
        private protected override PdfBasicObject ConvertToBasic(PdfFileSpecification item)
        {
            throw new NotSupportedException();
        }

        private protected override PdfFileSpecification GetItemAt(int index)
        {
            // ItemArray is refreshed before indexing, so index counts positions in the tree's
            // current filtered order.
            return ItemArray[index].Value;
        }

        private protected override void SetItemAt(int index, PdfFileSpecification item)
        {
            // Replacing an item in place always throws.
            throw new NotSupportedException(StringTable.ResolveString(1898148827));
        }
        
        private protected override void AppendItem(PdfFileSpecification item)
        {
            ArgumentGuard.ThrowIfNull(item, nameof(item));

            folder.EnsureEditable();

            PdfEmbeddedFileSpecificationTree embeddedFiles = folder.GetDocument().EmbeddedFiles;

            // A specification already present in the tree, in this or any other folder, is
            // rejected with ArgumentException.
            if (embeddedFiles.FindKey(item, out _))
                throw new ArgumentException(
                    MessageFormatter.FormatInvariant(StringTable.ResolveString(1898106227), new object[] { item.Name }),
                    nameof(item));

            // The key combines the item's own name with this folder's number.
            var keyValuePair = new KeyValuePair<PdfString, PdfFileSpecification>(
                PdfEmbeddedFileSpecificationTree.CreateKey(item.Name, folder.GetNumber()), item);

            // The cache is fetched before the tree changes. Fetched after Add, it would be rebuilt
            // with the new entry already in it, and the Add below would list that entry twice.
            List<KeyValuePair<PdfString, PdfFileSpecification>> itemArray = ItemArray;
            embeddedFiles.Add(keyValuePair);
            itemArray.Add(keyValuePair);
            // Storing the new count marks the hand-updated cache as current.
            version = embeddedFiles.ModificationCount();
        }

        private protected override void InsertItem(int index, PdfFileSpecification item)
        {
            // Only appending is allowed: index must equal the current count, e.g. 3 for a folder
            // holding three files.
            if (index != ItemArray.Count)
                throw new NotSupportedException(StringTable.ResolveString(1898148827));

            AppendItem(item);
        }

        private protected override void RemoveItemAt(int index)
        {
            folder.EnsureEditable();

            List<KeyValuePair<PdfString, PdfFileSpecification>> itemArray = ItemArray;
            PdfPortfolio portfolio = folder.GetPortfolio();
            KeyValuePair<PdfString, PdfFileSpecification> keyValuePair = itemArray[index];

            // If the removed file is the portfolio's initial file, that reference is cleared.
            if (keyValuePair.Key.Equals(portfolio.InitialFileName))
                portfolio.InitialFileName = null;

            PdfEmbeddedFileSpecificationTree embeddedFiles = folder.GetDocument().EmbeddedFiles;
            embeddedFiles.Remove(keyValuePair.Key);
            // Tree and cache are changed together and the count is stored, so no rebuild follows.
            itemArray.RemoveAt(index);
            version = embeddedFiles.ModificationCount();
        }

        private protected override bool RemoveItem(PdfFileSpecification item)
        {
            // Removal goes through RemoveItemAt, so the initial-file handling applies here too.
            int index = IndexOfItem(item);
            if (index >= 0)
            {
                RemoveItemAt(index);
                return true;
            }

            return false;
        }

        private protected override void ClearItems()
        {
            List<KeyValuePair<PdfString, PdfFileSpecification>> itemArray = ItemArray;
            // An empty folder returns before EnsureEditable. A detached folder always reads as
            // empty, so clearing it does not throw.
            if (itemArray.Count == 0)
                return;

            folder.EnsureEditable();

            int i;

            PdfPortfolio portfolio = folder.GetPortfolio();

            PdfString initialView = portfolio.InitialFileName;
            // Any initial file whose key index equals this folder's number lies in this folder, so
            // the reference is cleared.
            if (initialView != null && PdfEmbeddedFileSpecificationTree.ParseIndex(initialView) == folder.GetNumber())
                portfolio.InitialFileName = null;

            PdfEmbeddedFileSpecificationTree embeddedFiles = folder.GetDocument().EmbeddedFiles;
            // Each cached key is removed from the tree; the cache itself is cleared only after all
            // removals.
            for (i = 0; i < itemArray.Count; i++)
                embeddedFiles.Remove(itemArray[i].Key);

            itemArray.Clear();
            version = embeddedFiles.ModificationCount();
        }

        private protected override int IndexOfItem(PdfFileSpecification item)
        {
            List<KeyValuePair<PdfString, PdfFileSpecification>> itemArray = ItemArray;
            // Compares each value with == and returns the first matching position, or -1.
            for (int i = 0; i < itemArray.Count; i++)
                if (itemArray[i].Value == item)
                    return i;

            return -1;
        }

        private protected override bool ContainsItem(PdfFileSpecification item)
        {
            return IndexOfItem(item) >= 0;
        }

        private protected override void CopyItemsTo(PdfFileSpecification[] array, int arrayIndex)
        {
            List<KeyValuePair<PdfString, PdfFileSpecification>> itemArray = ItemArray;
            // Passes the destination and the count to PdfCollection.CopyTo, then writes the values
            // into consecutive slots starting at arrayIndex.
            PdfCollection.CopyTo(array, arrayIndex, itemArray.Count);
            
            for (int i = 0; i < itemArray.Count; i++)
                array[arrayIndex + i] = itemArray[i].Value;
        }

        public Enumerator GetEnumerator()
        {
            // Wraps the cache list's own enumerator. A rebuild or a removal changes that list, and
            // the next MoveNext then throws InvalidOperationException.
            return new Enumerator(ItemArray);
        }
        
        private protected override IEnumerator<PdfFileSpecification> GetGenericEnumerator()
        {
            return GetEnumerator();
        }
        
        /// <summary>
        /// Enumerates the items of this <see cref="PdfPortfolioFileCollection"/>.
        /// </summary>
        public struct Enumerator : IEnumerator<PdfFileSpecification>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private List<KeyValuePair<PdfString, PdfFileSpecification>>.Enumerator enumerator;
            
            internal Enumerator(List<KeyValuePair<PdfString, PdfFileSpecification>> items)
            {
                enumerator = items.GetEnumerator();
            }
        
            /// <summary>
            /// Yields only the specification and drops the tree key.
            /// </summary>
            public PdfFileSpecification Current => enumerator.Current.Value;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object IEnumerator.Current => Current;

            public bool MoveNext()
            {
                return enumerator.MoveNext();
            }

            public void Dispose()
            {
                enumerator.Dispose();
            }

            void IEnumerator.Reset()
            {
                ((IEnumerator) enumerator).Reset();
            }
        }
    }
}
