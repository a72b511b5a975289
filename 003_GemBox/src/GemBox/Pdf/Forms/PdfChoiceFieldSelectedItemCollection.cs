/*
 * A live view of the selected items of a choice field's item list. It stores nothing itself: each
 * answer is recomputed by walking the base item collection and asking the parent field whether
 * each index is selected. Add, Insert, Remove and Clear become SetSelected or ClearSelected calls
 * on the parent field, keyed by the item's position in the base collection. Setting by index and
 * the object-conversion hooks throw NotSupportedException. Count, indexing, IndexOf and CopyTo all
 * go through the struct Enumerator, so each costs a pass over the base items, and every enumerator
 * checks the base array's version on each step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfChoiceFieldSelectedItemCollection : PdfCollection<PdfChoiceFieldItem>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfChoiceFieldItemCollection baseCollection;

        /// <summary>
        /// No source is handed to the base class; the items are derived from baseCollection
        /// whenever they are asked for.
        /// </summary>
        internal PdfChoiceFieldSelectedItemCollection(PdfChoiceFieldItemCollection baseCollection)
            : base(null)
        {
            this.baseCollection = baseCollection;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal override PdfBasicCollection Source => throw new NotSupportedException();

        private protected override int ItemCount
        {
            get
            {
                // Counts by a full enumeration on every call: with five base items where indices 1
                // and 3 are selected, this returns 2.
                int n = 0;

                foreach (PdfChoiceFieldItem item in this)
                    ++n;

                return n;
            }
        }

        /// <summary>
        /// Falls back to 0 while the base collection has no array yet, so enumerators still get a
        /// comparable version number.
        /// </summary>
        private protected override int ItemsVersion => this.baseCollection.ArrayProvider.Array?.Version ?? 0;

        private protected override PdfBasicObject ConvertBackItem(PdfChoiceFieldItem item)
        {
            throw new NotSupportedException();
        }

        private protected override PdfChoiceFieldItem ConvertItem(PdfBasicObject value)
        {
            throw new NotSupportedException();
        }

        private protected override PdfChoiceFieldItem GetItem(int index)
        {
            // ItemCount itself enumerates, so the valid range 0 to ItemCount - 1 costs a full pass
            // before the search starts.
            if (index < 0 || index >= this.ItemCount)
                throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange((object) 0, (object) (this.ItemCount - 1)));

            // Positions count only selected items: with base indices 1 and 3 selected, index 1
            // returns base item 3.
            int i = 0;
            foreach (PdfChoiceFieldItem item in this)
            {
                if (i == index)
                    return item;

                ++i;
            }

            // Fallback after the loop, returning None when fewer selected items are found than the
            // bounds check counted.
            return PdfChoiceFieldItem.None;
        }

        private protected override void SetItem(int index, PdfChoiceFieldItem item)
        {
            throw new NotSupportedException();
        }

        private protected override void AddItem(PdfChoiceFieldItem item)
        {
            // Selection is stored by base position, so an item not present in the base list throws
            // ArgumentException. Adding an already selected item only selects it again, so no
            // duplicate appears.
            int itemIndex = this.baseCollection.IndexOf(item);
            if (itemIndex < 0)
                throw new ArgumentException();

            this.baseCollection.ParentField.SetSelected(itemIndex, true);
        }

        private protected override void InsertItem(int index, PdfChoiceFieldItem item)
        {
            // Order follows the base collection, not insertion order, so only appending at the end
            // is accepted and any other index throws.
            if (index != this.ItemCount)
                throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange((object) this.ItemCount, (object) this.ItemCount));

            this.Add(item);
        }

        private protected override void RemoveItem(int index)
        {
            // GetItem does the range check, so a bad index throws before anything is deselected.
            this.RemoveElementItem(this.GetItem(index));
        }

        private protected override bool RemoveElementItem(PdfChoiceFieldItem item)
        {
            // Returns true whenever the item exists in the base list, even if it was not selected.
            int itemIndex = this.baseCollection.IndexOf(item);
            if (itemIndex >= 0)
            {
                this.baseCollection.ParentField.SetSelected(itemIndex, false);
                return true;
            }

            return false;
        }

        private protected override void ClearItems()
        {
            // Only the selection is cleared; the base items stay in place.
            this.baseCollection.ParentField.ClearSelected();
        }

        private protected override int IndexOfItem(PdfChoiceFieldItem item)
        {
            // Compares with == and counts positions among selected items only, so the result
            // matches GetItem's indexing.
            int index = 0;
            using (var enumerator = this.GetEnumerator())
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current == item)
                        return index;

                    ++index;
                }

            return -1;
        }

        private protected override IEnumerator<PdfChoiceFieldItem> GetItemsEnumerator()
        {
            return this.GetEnumerator();
        }

        private protected override void CopyItemsTo(PdfChoiceFieldItem[] array, int arrayIndex)
        {
            // Checks that the array has room for Count items from arrayIndex before any element is
            // written.
            PdfCollection.VerifyCopyToArray(array, arrayIndex, this.Count);

            int index = 0;
            foreach (PdfChoiceFieldItem item in this)
            {
                array[arrayIndex + index] = item;
                ++index;
            }
        }

        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// index is the next base position to examine: 0 means before the first element and base
        /// Count + 1 means past the end.
        /// </summary>
        public struct Enumerator : IEnumerator<PdfChoiceFieldItem>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly PdfChoiceFieldSelectedItemCollection collection;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly int version;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int index;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private PdfChoiceFieldItem current;

            internal Enumerator(PdfChoiceFieldSelectedItemCollection collection)
            {
                this.collection = collection;
                // Snapshot taken once, so any later change to the base array's version makes this
                // enumerator unusable.
                this.version = collection.ItemsVersion;
                this.index = 0;
                this.current = PdfChoiceFieldItem.None;
            }

            public PdfChoiceFieldItem Current => this.current;

            public bool MoveNext()
            {
                // Checked on every step, so a change made during a foreach that bumps the array
                // version throws on the next MoveNext.
                if (this.version != this.collection.ItemsVersion)
                    throw new InvalidOperationException("The collection was modified after the enumerator was created.");

                var baseCollection = this.collection.baseCollection;

                // Skips unselected positions and advances index past the returned item, so the
                // next call resumes right after it.
                while (this.index < baseCollection.Count)
                {
                    if (baseCollection.ParentField.GetSelected(this.index))
                    {
                        this.current = baseCollection[this.index];
                        ++this.index;
                        return true;
                    }
                    else
                    {
                        ++this.index;
                    }
                }

                // Count + 1 is the after-end marker that the non-generic Current checks; Count
                // alone can also be reached just after returning the last base item.
                this.index = baseCollection.Count + 1;
                this.current = PdfChoiceFieldItem.None;
                return false;
            }

            public void Dispose()
            {
                // No resources to dispose.
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object IEnumerator.Current
            {
                get
                {
                    // The generic Current never throws and yields None outside the sequence; only
                    // this non-generic view rejects the before-start and after-end positions.
                    if (this.index == 0 || this.index == this.collection.baseCollection.Count + 1)
                        throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element.");

                    return this.Current;
                }
            }

            void IEnumerator.Reset()
            {
                // Reset is refused after a modification, like MoveNext, and otherwise returns to
                // the before-start position.
                if (this.version != this.collection.ItemsVersion)
                    throw new InvalidOperationException("The collection was modified after the enumerator was created.");

                this.index = 0;
                this.current = PdfChoiceFieldItem.None;
            }
        }
    }
}
