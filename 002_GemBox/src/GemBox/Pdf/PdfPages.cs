using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf
{
    /// <summary>
    /// Represents a page tree node in a PDF document.
    /// </summary>
	[DebuggerDisplay("Count = {Count}")]
    public sealed partial class PdfPages : PdfPageObject, IList<PdfPage>, IEnumerable
    {
        /// <summary>
        /// The entry that holds the immediate children of this node.
        /// </summary>
        private static readonly PdfPropertyInfo KidsEntry;

        /// <summary>
        /// The number of leaf nodes (page objects) that are descendants of this node within the page tree.
        /// </summary>
        private static readonly PdfPropertyInfo CountEntry;

        private PdfPageObjectCollection _kids;

        private FlatCheck _flatCheck;

		static PdfPages()
		{
            KidsEntry = new(PdfResourceStrings.ResolveString(1898149285), PdfObjectType.Array, 84, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
            CountEntry = new(PdfResourceStrings.ResolveString(1898108232), PdfObjectType.Number, 84, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfPages>(PageFactory.Instance.Create));
        }

        private PdfPages(PdfDictionary dictionary) : base(dictionary) { }
        
        internal static PdfPages CreateEmpty()
        {
            var pages = new PdfPages(PdfDictionary.Create());
            pages.Initialize();

            return pages;
        }

        /// <inheritdoc/>
        internal override void Initialize()
        {
            SetState2(PdfObjectRole.Pages);
            SetKidsArray(PdfArray.Create());
            SetCount(0);
        }

        /// <inheritdoc/>
        internal override PdfPageObject CreateEmptyInstance()
        {
            return CreateEmpty();
        }

        /// <inheritdoc/>
        internal override void CopyFrom(PdfPageObject source)
        {
            base.CopyFrom(source);
            CopyFrom((PdfPages)source);
        }

        /// <inheritdoc/>
        internal override PdfObjectRole GetState2()
        {
            return PdfObjectExtensions.GetFlagValue(this, true, PdfObjectRole.Pages);
        }

        /// <inheritdoc/>
        internal override void SetState2(PdfObjectRole value)
        {
            PdfObjectExtensions.SetFlagValue(this, value, true, PdfObjectRole.Pages);
        }

        /// <inheritdoc/>
        internal override int GetDepth()
        {
            return Count;
        }

        internal PdfArray GetKidsArray()
        {
            return (PdfArray)DictionaryAccessor.GetEntry(KidsEntry);
        }
        
        internal void SetKidsArray(PdfArray value)
        {
            DictionaryAccessor.SetEntry(KidsEntry, value);
        }

        /// <summary>
        /// Gets the collection of immediate PDF child objects.
        /// </summary>
        public PdfPageObjectCollection Kids => _kids ??= new(this);

        private void SetCount(int value)
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898105673), value,
                    PdfResourceStrings.ResolveString(1898171492));

            DictionaryAccessor.SetEntry(CountEntry, PdfInteger.Create(value));
        }
        
        internal void UpdateCounts(int increment)
        {
            for (PdfPages pages = this; pages != null; pages = pages.Parent)
                pages.SetCount(pages.Count + increment);
        }
        
		/// <summary>
        /// Gets or sets the PDF page at the specified zero-based index.
        /// </summary>
        /// <param name="index">The zero-based index of the PDF page to get or set.</param>
        /// <returns>The PDF page at the specified zero-based index.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index" /> is less than 0 or greater than or equal to <see cref="Count"/>.</exception>
        public PdfPage this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898105724), index, PdfFormatter.FormatPairValues(0, Count - 1));

                return GetPageAt(index);
            }
            set
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898105719), index, PdfFormatter.FormatPairValues(0, Count - 1));
                
                SetPageAt(index, value);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool ICollection<PdfPage>.IsReadOnly => Kids.IsReadOnlyInternal();
        
        void ICollection<PdfPage>.Add(PdfPage item)
        {
            AppendPage(item);
        }

        void IList<PdfPage>.Insert(int index, PdfPage item)
        {
            InsertPage(index, item);
        }

        /// <summary>
        /// Adds a new PDF page at the end of page collection.
        /// </summary>
        /// <returns>The added page.</returns>
        public PdfPage Add()
        {
            return Insert(Count);
        }

        internal void AppendPage(PdfPage item)
        {
            InsertPage(Count, item);
        }
        
        /// <summary>
        /// Adds a new PDF page at the specified zero-based index.
        /// </summary>
        /// <returns>The added page.</returns>
        /// <param name="index">The zero-based index at which a new PDF page should be inserted.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index" /> is less than 0 or greater than <see cref="Count" />.</exception> 
        public PdfPage Insert(int index)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898105706), index, PdfFormatter.FormatPairValues(0, Count));

			var page = PdfPage.CreateEmptyPage();
            InsertAtIndex(index, page);

            return page;
        }

        internal void InsertPage(int index, PdfPage item)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898105757), index, PdfFormatter.FormatPairValues(0, Count));

            PdfArgumentChecks.ThrowIfNull(item, PdfResourceStrings.ResolveString(1898152431));

            InsertAtIndex(index, item);
        }
        
        /// <summary>
        /// Adds a clone of the specified PDF page into collection as the last page.
        /// </summary>
        /// <param name="source">The PDF page from which a page is cloned.</param>
        public PdfPage AddClone(PdfPage source)
        {
            return InsertClone(Count, source);
        }
        
        /// <summary>
        /// Adds a clone of the specified PDF pages into collection as the last pages.
        /// </summary>
        /// <param name="source">The PDF pages from which pages are cloned.</param>
        public PdfPages AddClone(PdfPages source)
        {
            return (PdfPages)Kids.AddClone(source);
        }

        /// <summary>
        /// Inserts a clone of the specified PDF page into collection at the specified zero-based index.
        /// </summary>
        /// <param name="index">The zero-based index at which a page should be inserted.</param>
        /// <param name="source">The PDF page from which a page is cloned.</param>
        public PdfPage InsertClone(int index, PdfPage source)
        {
            FindInsertLocation(index, out var kids, out int actualIndex);
            return (PdfPage)kids.InsertClone(actualIndex, source);
        }

        /// <summary>
        /// Inserts a clone of the specified PDF pages into collection at the specified zero-based index.
        /// </summary>
        /// <param name="index">The zero-based index at which pages should be inserted.</param>
        /// <param name="source">The PDF pages from which pages are cloned.</param>
        public PdfPages InsertClone(int index, PdfPages source)
        {
            FindInsertLocation(index, out var kids, out int actualIndex);
            return (PdfPages)kids.InsertClone(actualIndex, source);
        }

        /// <summary>
        /// Removes the first occurrence of a specific PDF page from the collection.
        /// </summary>
        /// <param name="item">The PDF page to remove from the collection.</param>
        /// <remarks>Removing a page will destroy the value of the <see cref="PdfPage.Parent"/> property of the removed page.</remarks>
        public bool Remove(PdfPage item)
        {
            PdfArgumentChecks.ThrowIfNull(item, PdfResourceStrings.ResolveString(1898152431));

            int index = IndexOfPage(item);
            if (index >= 0)
            {
                RemoveAtIndex(index);
                
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the PDF page at the specified zero-based index.
        /// </summary>
        /// <param name="index">The zero-based index of the PDF page to remove.</param>
        /// <remarks>Removing a page will destroy the value of the <see cref="PdfPage.Parent"/> property of the removed page.</remarks>
        public void RemoveAt(int index)
        {
            RemoveAtIndex(index);
        }
        
        internal void RemoveRange(int index, int count)
        {
            if (count <= 0)
                return;

            index = Math.Max(index, 0);
            count += index;
            if (count < 0)
                count = int.MaxValue;

            int maxIndex = Math.Min(Count, count);
            while (maxIndex > index)
                RemoveAt(--maxIndex);
        }

        /// <summary>
        /// Removes all PDF pages from the collection.
        /// </summary>
        /// <remarks>Removing pages will destroy the value of the <see cref="PdfPage.Parent"/> property of the removed pages.</remarks>
        public void Clear()
        {
            ClearKids();
        }
        
        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <param name="item">The PDF page to locate in the collection.</param>
        /// <returns>The index of PDF page, if found in the collection; otherwise, -1.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>        
        public int IndexOf(
            #if NET5_0_OR_GREATER
            [AllowNull]
            #endif
            PdfPage item)
        {
            PdfArgumentChecks.ThrowIfNull(item, PdfResourceStrings.ResolveString(1898152431));
            
            return IndexOfPage(item);
        }
        
        /// <summary>
        /// Determines whether the collection contains a specific item.
        /// </summary>
        /// <param name="item">The PDF page to locate in the collection.</param>
        /// <returns><c>true</c> if the collection contains a specific PDF page; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
        public bool Contains(PdfPage item)
        {
            PdfArgumentChecks.ThrowIfNull(item, PdfResourceStrings.ResolveString(1898152431));
            
            if (item.Parent == null)
                return false;
            
            return IndexOf(item) >= 0;
        }

        /// <summary>
        /// Copies the pages of the collection to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">The one-dimensional <see
        /// cref="System.Array"/> with zero-based indexing, that is the destination of the references copied from collection.</param>
        /// <param name="arrayIndex">The zero-based index in
        /// <paramref name="array"/> at which copying begins.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="array" /> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="arrayIndex" /> is less than 0 or <paramref name="arrayIndex"/> is equal to or greater than the length of the <paramref name="array"/>.</exception>
        /// <exception cref="System.ArgumentException">The number of elements in the collection is greater than the available space from <paramref name="arrayIndex" /> to the end of the destination array.</exception>
        public void CopyTo(PdfPage[] array, int arrayIndex)
        {
            PdfCollection.ValidateCopyToArguments(array, arrayIndex, Count);

            foreach (var page in this)
                array[arrayIndex++] = page;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An <see cref="System.Collections.Generic.IEnumerator{PdfPage}"/> that can be used to iterate through the collection.</returns>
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
        /// Moves an entry at the specified zero-base index to a new zero-base position.
        /// </summary>
        /// <param name="oldIndex">The zero-based index of the entry to move.</param>
        /// <param name="newIndex">The zero-based index of where the entry should be moved to.</param>
        public void Move(int oldIndex, int newIndex)
        {
            if (oldIndex < 0 || oldIndex >= Count)
                throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898105744), oldIndex, PdfFormatter.FormatPairValues(0, Count - 1));
            if (newIndex < 0 || newIndex > Count)
                throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898105739), newIndex, PdfFormatter.FormatPairValues(0, Count));

            var page = GetPageAt(oldIndex);
            RemoveAtIndex(oldIndex);
            InsertAtIndex(newIndex, page);
        }

        private PdfPage GetPageAt(int index)
        {
            var kids = Kids;
            if (kids.Count == Count && _flatCheck.IsFlat(kids))
                return (PdfPage)kids[index];

            int pageIndex = 0;
            foreach (var kid in kids)
            {
                if (kid is PdfPages nestedPages)
                {
                    if (index < pageIndex + nestedPages.Count)
                        return nestedPages.GetPageAt(index - pageIndex);

                    pageIndex += nestedPages.Count;
                    continue;
                }

                if (kid is not PdfPage page)
                    continue;

                if (index == pageIndex)
                    return page;

                pageIndex++;
            }

            return null;
        }

        private void SetPageAt(int index, PdfPage value)
        {
            var page = GetPageAt(index);
            var parentKids = page.Parent.Kids;
            int parentIndex = parentKids.IndexOf(page);
            parentKids[parentIndex] = value;
        }

        private void InsertAtIndex(int index, PdfPage item)
        {
            FindInsertLocation(index, out var kids, out int actualIndex);
            kids.Insert(actualIndex, item);
        }

        private void FindInsertLocation(int index, out PdfPageObjectCollection actualKids, out int actualIndex) 
        {
            int fromIndex = 0;
            for (actualIndex = 0; actualIndex < Kids.Count; actualIndex++)
            {
                var kid = Kids[actualIndex];
                if (index <= fromIndex)
                {
                    actualKids = Kids;
                    return;
                }
                else if (index > fromIndex && index < fromIndex + kid.GetDepth())
                {
                    ((PdfPages)kid).FindInsertLocation(index - fromIndex, out actualKids, out actualIndex);
                    return;
                }

                fromIndex += kid.GetDepth();
            }

            actualKids = Kids;
        }

        private void RemoveAtIndex(int index) 
        {
            var page = GetPageAt(index);
            var pages = page.Parent;
            page.Parent.Kids.Remove(page);
            pages.RemoveIfEmpty();
        }
        
        private void RemoveIfEmpty()
        {
            if (Kids.Count == 0 && Parent != null)
            {
                var parent = Parent;
                parent.Kids.Remove(this);
                parent.RemoveIfEmpty();
            }
        }

        private void ClearKids()
        {
            Kids.Clear();
        }

        private int IndexOfPage(PdfPage item)
        {
            int index = 0;
            foreach (var subItem in this)
            {
                if (subItem == item)
                    return index;

                index++;
            }

            return -1;
        }

        private struct FlatCheck
        {
            private int _version;
            private bool? _isFlat;

            public bool IsFlat(PdfPageObjectCollection kids)
            {
                var version = kids.GetPagesArray().GetRefCount();
                if (_isFlat == null || _version != version)
                {
                    _version = version;
                    _isFlat = ComputeIsFlat(kids);
                }

                return _isFlat.GetValueOrDefault();
            }
            
            private static bool ComputeIsFlat(PdfPageObjectCollection kids)
            {
                if (ComponentInfo.IsLimitedMode && kids.Count > 2)
                    return false;

                foreach (var kid in kids)
                {
                    if (kid is PdfPages)
                        return false;
                }

                return true;
            }
        }

        #region Serialization

        [Serializable]
        private sealed class PageFactory
        {
            public static readonly PageFactory Instance = new();

            internal PdfPages Create(PdfDictionary dictionary)
            {
                return new PdfPages(dictionary);
            }
        }

        #endregion

        /// <summary>
        /// Enumerates the elements of a <see cref="PdfPages" />.
        /// </summary>
        public struct Enumerator : IEnumerator<PdfPage>, IEnumerator
        {
            private readonly PdfPages _source;
            private EnumeratorFrame _kidsStack;
            private PdfPage _current;

            internal Enumerator(PdfPages source)
            {
                _source = source;
                _kidsStack = new EnumeratorFrame(null, _source.Kids.GetEnumerator());
                _current = null;
            }
            
            /// <summary>
            /// Gets the element in the PDF page at the current position of the enumerator.
            /// </summary>
            public PdfPage Current => _current;

            /// <summary>
            /// Advances the enumerator to the next element of the PDF page.
            /// </summary>
            /// <returns><c>true</c> if the enumerator was successfully advanced to the next element; <c>false</c> if the enumerator has passed the end of the page.</returns>
            public bool MoveNext()
            {
                while (true)
                {
                    if (_kidsStack.KidsEnumerator.MoveNext())
                    {
                        var kid = _kidsStack.KidsEnumerator.Current;
                        if (kid is PdfPage page)
                        {
                            _current = page;
                            return true;
                        }

                        if (kid is not PdfPages pages)
                            continue;

                        _kidsStack = new(_kidsStack, pages.Kids.GetEnumerator());
                    }
                    else
                    {
                        if (_kidsStack.Previous == null)
                            break;

                        _kidsStack = _kidsStack.Previous;
                    }
                }

                _current = null;
                return false;
            }
            
            #pragma warning disable CA1816 // Dispose methods do not call
            /// <summary>
            /// Releases all resources used by the enumerator.
            /// </summary>
            public void Dispose() {}
            #pragma warning restore CA1816 // Dispose methods do not call

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object IEnumerator.Current => _current;

            void IEnumerator.Reset()
            {
                _kidsStack = new EnumeratorFrame(null, _source.Kids.GetEnumerator());
                _current = null;
            }

            internal sealed class EnumeratorFrame
            {
                internal readonly EnumeratorFrame Previous;
                internal PdfCollection<PdfPageObject>.Enumerator KidsEnumerator;

                internal EnumeratorFrame(EnumeratorFrame previous, PdfCollection<PdfPageObject>.Enumerator kidsEnumerator)
                {
                    Previous = previous;
                    KidsEnumerator = kidsEnumerator;
                }
            }
        }
    }
}
