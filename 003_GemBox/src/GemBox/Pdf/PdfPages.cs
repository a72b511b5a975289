/*
 * Presents a tree of page-tree nodes as one flat, index-addressable list of leaf pages. Each node
 * keeps a Kids collection of leaf pages and nested nodes, and a Count entry that this code reads
 * as the number of leaves beneath it. IncrementCount carries a change in that number up through
 * every ancestor. Lookups, inserts and removals find their target by subtracting child Count
 * values from a flat index, with a shortcut when a node's kids are exactly its leaves. Removal
 * prunes nodes left empty, the struct Enumerator visits leaves depth-first using an explicit
 * stack, and cloning a document's root node into another document also copies outlines and
 * optional content.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace GemBox.Pdf
{
    [DebuggerDisplay("Count = {Count}")]
    internal sealed class PdfPages : PdfPageObject, IList<PdfPage>
    {
        /// <summary>
        /// Describes the required Kids array entry; KidsEntry reads and writes the dictionary
        /// through it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo KidsEntryInfo = new PdfDictionaryEntryInfo
        (
            "Kids",
            PdfValueTypes.Array,
            84,
            PdfVersion.PDF_1_0,
            PdfValueOptions.Required
        );

        /// <summary>
        /// Describes the required Count entry; the Count property stores it as a PdfInteger.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo CountEntryInfo = new PdfDictionaryEntryInfo
        (
            "Count",
            PdfValueTypes.Number,
            84,
            PdfVersion.PDF_1_0,
            PdfValueOptions.Required
        );

        /// <summary>
        /// Created on first access of Kids and bound to this node.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfPageObjectCollection? kids;

        /// <summary>
        /// Remembers whether Kids holds no nested nodes, for the fast path in GetItem.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IsFlattenedCache isFlattened;

        /// <summary>
        /// Walks leaf pages in document order without recursion: meeting a nested node pushes a
        /// StackNode holding that node's kids enumerator, and exhausting an enumerator pops back to
        /// its parent's.
        /// </summary>
        public struct Enumerator : IEnumerator<PdfPage>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly PdfPages pages;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private StackNode stackNode;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private PdfPage? current;


            internal Enumerator(PdfPages pages)
            {
                this.pages = pages;
                // The root StackNode has no previous node, so running off its end finishes
                // enumeration.
                this.stackNode = new StackNode(null, this.pages.Kids.GetEnumerator());
                this.current = null;
            }


            /// <summary>
            /// Null before the first MoveNext and after MoveNext has returned false.
            /// </summary>
            public PdfPage Current => current!;


            public bool MoveNext()
            {
                // Keeps looping through descents into nested nodes and pops back up until a leaf
                // page is found or the root enumerator runs out.
                while (true)
                {
                    if (stackNode.enumerator.MoveNext())
                    {
                        var kid = stackNode.enumerator.Current;

                        if (kid is PdfPage page)
                        {
                            current = page;
                            return true;
                        }

                        // A kid that is neither a page nor a node is skipped. For Kids [A, [B, C],
                        // D] the order is A, then a descent, B, C, a pop, then D.
                        if (kid is PdfPages pages)
                            stackNode = new StackNode(stackNode, pages.Kids.GetEnumerator());
                    }
                    else if (stackNode.previous != null)
                    {
                        // The parent's enumerator resumes just after the nested node it descended
                        // into.
                        stackNode = stackNode.previous;
                    }
                    else
                    {
                        break;
                    }
                }

                // Cleared so Current reports no stale page once the walk is over.
                current = null;
                return false;
            }


            public void Dispose()
            {
                // No resources to dispose.
            }


            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object IEnumerator.Current => current!;

            void IEnumerator.Reset()
            {
                // Discards any nested levels and starts again from this node's own kids.
                stackNode = new StackNode(null, pages.Kids.GetEnumerator());
                current = null;
            }


            /// <summary>
            /// One level of the traversal stack; previous links to the enclosing level and is null
            /// at the root.
            /// </summary>
            private sealed class StackNode
            {
                internal readonly StackNode? previous;

                /// <summary>
                /// Kept writable so MoveNext calls advance this stored enumerator in place.
                /// </summary>
                internal PdfCollection<PdfPageObject>.Enumerator enumerator;


                internal StackNode(StackNode? previous, PdfCollection<PdfPageObject>.Enumerator enumerator)
                {
                    this.previous = previous;
                    this.enumerator = enumerator;
                }
            }
        }


        /// <summary>
        /// Memoizes the flat check, keyed on the Items.Version of the kids collection; the first
        /// call, or any version change, recomputes it.
        /// </summary>
        private struct IsFlattenedCache
        {
            private int kidsVersion;
            private bool? isFlattened;


            public bool GetValue(PdfPageObjectCollection kids)
            {
                var kidsVersion = kids.Items.Version;
                if (!isFlattened.HasValue || this.kidsVersion != kidsVersion)
                {
                    this.kidsVersion = kidsVersion;
                    isFlattened = IsFlattened(kids);
                }

                return isFlattened.GetValueOrDefault();
            }


            /// <summary>
            /// True when no kid is a nested node, which includes an empty Kids collection.
            /// </summary>
            private static bool IsFlattened(PdfPageObjectCollection kids)
            {
                foreach (var child in kids)
                {
                    if (child is PdfPages)
                        return false;
                }

                return true;
            }
        }


        /// <summary>
        /// Builds a new, empty node over a fresh dictionary; Initialize gives it the Pages type, an
        /// empty Kids array and a Count of 0.
        /// </summary>
        internal static new PdfPages Create()
        {
            var dictionary = PdfDictionary.Create();

            var pages = new PdfPages(dictionary);
            pages.Initialize();

            return pages;
        }

        private PdfPages(PdfDictionary dictionary) : base(dictionary)
        {
        }

        static PdfPages()
        {
            // Lets the collection layer wrap a dictionary in a PdfPages.
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfPages(dictionary)));
        }


        internal override void Initialize()
        {
            Type = PdfObjectType.Pages;
            KidsEntry = PdfArray.Create();
            Count = 0;
        }


        /// <summary>
        /// Returns an empty node; CloneMembers then fills it from the source.
        /// </summary>
        internal override PdfPageObject CreateClone()
        {
            return Create();
        }

        /// <summary>
        /// Appends a clone of each source kid to this node. If the source is the root page tree of
        /// its document, the destination is another document and this node now holds pages,
        /// outlines and optional content are carried over as well.
        /// </summary>
        private void CloneMembers(PdfPages source)
        {
            foreach (var kidSource in source.Kids)
            {
                // Skips this node itself, so it is never cloned into its own kids.
                if (kidSource != this)
                    Kids.AddClone(kidSource);
            }

            var sourceDocument = source.Document;
            var document = Document;

            if (Count > 0 && source == sourceDocument.Pages && sourceDocument != document)
            {
                // If first or last child of Pages was cloned, also clone outlines.
                if (sourceDocument.HasOutlines)
                {
                    // Matching the destination's first page prepends the source outlines. Matching
                    // only its last page appends them instead. A node that matches neither end
                    // copies no outlines.
                    if (document.Pages[0] == this[0])
                        document.Outlines.AddFirstClone(sourceDocument.Outlines, document.cloneContext);
                    else if (document.Pages[document.Pages.Count - 1] == this[Count - 1])
                        document.Outlines.AddLastClone(sourceDocument.Outlines, document.cloneContext);
                }

                // If first or last child of Pages was cloned, also clone optional content groups and configurations.
                if (sourceDocument.HasOptionalContent)
                {
                    var sourceOptionalContent = sourceDocument.OptionalContent;

                    var optionalContent = document.OptionalContent;

                    // Each source group is cloned or fetched through document.cloneContext and
                    // wrapped as a group before being added.
                    var groups = optionalContent.Groups;
                    foreach (var groupSource in sourceOptionalContent.Groups)
                        groups.Add(document.cloneContext.GetOrClone(groupSource.Dictionary).GetOrCreateAttachedObject<PdfOptionalContentGroup>());

                    var defaultConfiguration = document.cloneContext.GetOrClone(sourceOptionalContent.DefaultConfiguration.Dictionary).GetOrCreateAttachedObject<PdfOptionalContentConfiguration>();
                    // The source default configuration becomes the destination default when the
                    // source has no groups or the destination default dictionary is empty.
                    // Otherwise it is added as an extra configuration, so the existing default is
                    // kept.
                    if (sourceOptionalContent.Groups.Count == 0 || optionalContent.DefaultConfiguration.Dictionary.Count == 0)
                        optionalContent.DefaultConfiguration = defaultConfiguration;
                    else
                        optionalContent.Configurations.Add(defaultConfiguration);

                    // Every alternate configuration from the source is then appended.
                    var configurations = optionalContent.Configurations;
                    foreach (var configurationSource in sourceOptionalContent.Configurations)
                        configurations.Add(document.cloneContext.GetOrClone(configurationSource.Dictionary).GetOrCreateAttachedObject<PdfOptionalContentConfiguration>());
                }
            }
        }

        internal override void CloneMembers(PdfPageObject source)
        {
            // Base members are copied first, then the page-tree part.
            base.CloneMembers(source);
            CloneMembers((PdfPages)source);
        }


        internal override PdfObjectType Type
        {
            get => this.GetTypeValue(true, PdfObjectType.Pages);
            set => this.SetTypeValue(value, true, PdfObjectType.Pages);
        }


        /// <summary>
        /// A node counts as Count leaves, which lets GetKidLocation skip a whole subtree in one
        /// step.
        /// </summary>
        internal override int LeafCount
        {
            get => Count;
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfArray KidsEntry
        {
            get => (PdfArray)dictionary[KidsEntryInfo];
            set => dictionary[KidsEntryInfo] = value;
        }

        public PdfPageObjectCollection Kids => kids ??= new PdfPageObjectCollection(this);

        [Obfuscation]
        public int Count
        {
            get => dictionary.GetValue<PdfInteger>(CountEntryInfo).Value;
            // Rejects negative counts.
            private set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");

                dictionary[CountEntryInfo] = PdfInteger.Create(value);
            }
        }

        /// <summary>
        /// Adds offset, which may be negative, to this node and to every ancestor reached through
        /// Parent, keeping each Count equal to its leaves. Adding one page two levels below the
        /// root raises three Counts by 1.
        /// </summary>
        internal void IncrementCount(int offset)
        {
            for (var pages = this; pages != null; pages = pages.Parent)
                pages.Count += offset;
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool ICollection<PdfPage>.IsReadOnly => Kids.IsItemsReadOnly;

        /// <summary>
        /// The index is flat across the whole subtree, valid from 0 to Count - 1.
        /// </summary>
        public PdfPage? this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, Count - 1));

                return GetItem(index);
            }
            set
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, Count - 1));

                // Replaces the page in whichever nested node currently holds that position.
                SetItem(index, value!);
            }
        }


        void ICollection<PdfPage>.Add(PdfPage item)
        {
            Add(item);
        }

        void IList<PdfPage>.Insert(int index, PdfPage item)
        {
            Insert(index, item);
        }


        /// <summary>
        /// Creates a new blank page and appends it after the last leaf.
        /// </summary>
        public PdfPage Add() => Insert(Count);

        internal void Add(PdfPage item) => Insert(Count, item);


        /// <summary>
        /// Index may equal Count to append; a new blank page is created and returned.
        /// </summary>
        public PdfPage Insert(int index)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, Count));

            var item = PdfPage.Create();
            InsertItem(index, item);

            return item;
        }

        internal void Insert(int index, PdfPage item)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, Count));

            if (item == null)
                throw new ArgumentNullException(nameof(item));

            InsertItem(index, item);
        }


        public PdfPage AddClone(PdfPage source)
        {
            return InsertClone(Count, source);
        }

        /// <summary>
        /// Finds the kids collection and position for the flat index and inserts a clone of source
        /// there, returning the clone.
        /// </summary>
        public PdfPage InsertClone(int index, PdfPage source)
        {
            GetKidLocation(index, out var parentKids, out var kidIndex);
            return (PdfPage)parentKids.InsertClone(kidIndex, source);
        }


        /// <summary>
        /// Finds the flat position by a linear scan, then removes by position; returns false when
        /// the page is not in the tree.
        /// </summary>
        public bool Remove(PdfPage item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            var index = IndexOfItem(item);
            if (index >= 0)
            {
                RemoveItem(index);
                return true;
            }

            return false;
        }


        public void RemoveAt(int index)
        {
            RemoveItem(index);
        }


        public void Clear()
        {
            ClearItems();
        }


        public int IndexOf(PdfPage item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            return IndexOfItem(item);
        }


        /// <summary>
        /// A page without a Parent cannot be in any tree, so the scan is skipped.
        /// </summary>
        public bool Contains(PdfPage item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            if (item.Parent is null)
                return false;

            return IndexOf(item) >= 0;
        }


        /// <summary>
        /// Checks the array bounds against Count, then fills it in document order.
        /// </summary>
        public void CopyTo(PdfPage[] array, int arrayIndex)
        {
            PdfCollection.VerifyCopyToArray(array, arrayIndex, Count);

            foreach (var item in this)
                array[arrayIndex++] = item;
        }


        /// <summary>
        /// foreach over PdfPages uses this struct directly; the interface overloads below return it
        /// boxed.
        /// </summary>
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator<PdfPage> IEnumerable<PdfPage>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        /// <summary>
        /// newIndex is applied after the page has been removed, so Move(0, 2) on [A, B, C] gives
        /// [B, C, A].
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            if (oldIndex < 0 || oldIndex >= Count)
                throw new ArgumentOutOfRangeException(nameof(oldIndex), oldIndex, Messages.ArgumentOutOfRange(0, Count - 1));

            if (newIndex < 0 || newIndex > Count)
                throw new ArgumentOutOfRangeException(nameof(newIndex), newIndex, Messages.ArgumentOutOfRange(0, Count));

            var page = GetItem(oldIndex);
            RemoveItem(oldIndex);
            InsertItem(newIndex, page!);
        }


        /// <summary>
        /// Takes the fast path when the direct kid count equals Count and no kid is a node, so kids
        /// are exactly the leaves in order. Otherwise offset counts leaves before each kid, and the
        /// search descends into the node holding the index. With kids [P0, N(3 pages), P4] and
        /// index 2, P0 moves offset to 1, then 2 &lt; 1 + 3 sends index 1 into N. Returns null when
        /// no leaf matches.
        /// </summary>
        private PdfPage? GetItem(int index)
        {
            var kids = Kids;

            if (kids.Count == Count && isFlattened.GetValue(kids))
                return (PdfPage)kids[index]!;

            var offset = 0;
            foreach (var childKid in kids)
            {
                if (childKid is PdfPages childPages)
                {
                    if (index < offset + childPages.Count)
                        return childPages.GetItem(index - offset);

                    offset += childPages.Count;
                }
                else if (childKid is PdfPage childPage)
                {
                    if (index == offset)
                        return childPage;

                    offset++;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the page inside its own parent's kids, not in this node's kids.
        /// </summary>
        private void SetItem(int index, PdfPage item)
        {
            var kid = GetItem(index)!;
            var kids = kid.Parent!.Kids;
            var kidIndex = kids.IndexOf(kid);
            kids[kidIndex] = item;
        }


        private void InsertItem(int index, PdfPage item)
        {
            GetKidLocation(index, out var parentKids, out var kidIndex);
            parentKids.Insert(kidIndex, item);
        }

        /// <summary>
        /// Finds the kids collection and position where a leaf inserted at a flat index must go.
        /// Offset counts leaves before the current kid. An index at or before offset inserts before
        /// that kid at this level. An index strictly inside a kid's leaves recurses into that kid.
        /// Otherwise the kid is skipped. With kids [P0, N(3), P4], where each page counts 1, index
        /// 4 lands before P4 at kidIndex 2. Index 2 recurses into N with 1. Index 1 inserts before
        /// N at this level.
        /// </summary>
        private void GetKidLocation(int index, out PdfPageObjectCollection parentKids, out int kidIndex)
        {
            var offset = 0;
            kidIndex = 0;
            while (kidIndex < Kids.Count)
            {
                var kid = Kids[kidIndex]!;
                if (index <= offset)
                {
                    parentKids = Kids;
                    return;
                }
                else if (index > offset && index < offset + kid.LeafCount)
                {
                    ((PdfPages)kid).GetKidLocation(index - offset, out parentKids, out kidIndex);
                    return;
                }
                else
                {
                    offset += kid.LeafCount;
                    kidIndex++;
                }
            }

            // The loop ended with kidIndex equal to Kids.Count, so the item is appended at this
            // level.
            parentKids = Kids;
        }


        /// <summary>
        /// Removes the page from its direct parent, then prunes any nodes that the removal left
        /// empty.
        /// </summary>
        private void RemoveItem(int index)
        {
            var page = GetItem(index)!;
            var pages = page.Parent!;
            page.Parent!.Kids.Remove(page);
            pages.RemoveIfEmpty();
        }

        /// <summary>
        /// Climbs upward removing each node that has no kids; the root, which has no Parent, is
        /// kept even when empty.
        /// </summary>
        private void RemoveIfEmpty()
        {
            if (Kids.Count == 0 && Parent != null)
            {
                var parentPages = Parent;
                parentPages.Kids.Remove(this);
                parentPages.RemoveIfEmpty();
            }
        }


        private void ClearItems()
        {
            Kids.Clear();
        }


        /// <summary>
        /// Linear scan over the leaves in document order; returns -1 when the page is not found.
        /// </summary>
        private int IndexOfItem(PdfPage item)
        {
            var index = 0;
            foreach (var kid in this)
            {
                if (kid == item)
                    return index;

                index++;
            }

            return -1;
        }
    }
}
