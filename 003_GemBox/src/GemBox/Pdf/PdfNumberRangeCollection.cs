/*
 * Presents a flat PDF array of numbers as a list of ranges, where range i occupies elements 2i and
 * 2i+1. Each override turns a range index into an element index and reads or writes the pair. The
 * array's own Version is reported as the collection's version, so edits made directly to the array
 * count as changes too.
 */
namespace GemBox.Pdf
{
    using System;
    using System.Diagnostics;
    using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;
    using GemBox.Pdf.Objects;

    internal sealed class PdfNumberRangeCollection : PdfCollection<PdfNumberRange>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly PdfArray items;

        #region Constructors

        // @factory
        static PdfNumberRangeCollection()
        {
            // Registers a factory so that an existing PdfArray can be wrapped as this collection.
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromArray<PdfNumberRangeCollection>(array => new PdfNumberRangeCollection(array)));
        }

        private PdfNumberRangeCollection(PdfArray items) : base(PdfNumberCollection.ItemInfo)
        {
            this.items = items;
            // Links the array back to this wrapper by making it the array's attached object.
            this.items.AttachedObject = this;
        }

        public PdfNumberRangeCollection() : this(PdfArray.Create())
        {
        }
        #endregion

        #region Properties

        internal sealed override PdfBasicCollection Source => items;

        internal sealed override PdfArray Items => items;

        private protected override int ItemCount
        {
            // Integer division drops a trailing unpaired element: an array of 5 numbers yields 2
            // ranges.
            get { return items.Count / 2; }
        }

        private protected override int ItemsVersion
        {
            get { return items.Version; }
        }
        #endregion

        #region Methods

        private protected override PdfNumberRange GetItem(int index)
        {
            if ((uint)index >= ItemCount)
                throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, ItemCount - 1));

            // Range index 1 maps to element 2 (First) and element 3 (Last).
            index *= 2; // Multiply index by 2.

            return new PdfNumberRange(((PdfNumber)items[index, itemInfo]).Value, ((PdfNumber)items[index + 1, itemInfo]).Value);
        }

        private protected override void SetItem(int index, PdfNumberRange item)
        {
            if ((uint)index >= ItemCount)
                throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, ItemCount - 1));

            index *= 2; // Multiply index by 2.

            items[index, itemInfo] = PdfNumber.Create(item.First);
            items[index + 1, itemInfo] = PdfNumber.Create(item.Last);
        }

        private protected override void InsertItem(int index, PdfNumberRange item)
        {
            if ((uint)index > ItemCount)
                throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, ItemCount));

            index *= 2; // Multiply index by 2.

            items.InsertValue(index, itemInfo, PdfNumber.Create(item.First));
            items.InsertValue(index + 1, itemInfo, PdfNumber.Create(item.Last));
        }

        private protected override void RemoveItem(int index)
        {
            index *= 2; // Multiply index by 2.

            // Last is removed first so that index still points at First afterwards. For range 1,
            // element 3 is removed, then element 2.
            items.RemoveAt(index + 1);
            items.RemoveAt(index);
        }

        private protected override void ClearItems()
        {
            items.Clear();
        }

        private protected override int IndexOfItem(PdfNumberRange item)
        {
            // Linear scan comparing whole ranges with PdfNumberRange.Equals, so the first match in
            // order is returned.
            for (var i = 0; i < ItemCount; i++)
                if (item.Equals(GetItem(i)))
                    return i;

            return -1;
        }

        /// <summary>
        /// A range spans two array elements, so no single-object conversion exists; the overrides
        /// above work on the elements directly.
        /// </summary>
        private protected override PdfNumberRange ConvertItem(PdfBasicObject? value)
        {
            throw new NotSupportedException();
        }

        private protected override PdfBasicObject ConvertBackItem(PdfNumberRange item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds the range, which verifies both numbers, then adds it through the base collection.
        /// </summary>
        public void Add(double first, double last)
        {
            Add(new PdfNumberRange(first, last));
        }
        #endregion
    }
}
