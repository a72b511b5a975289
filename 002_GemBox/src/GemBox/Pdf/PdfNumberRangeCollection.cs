/*
 * Stores number ranges in a flat PDF array where each range takes two neighbouring numbers, first
 * then last, so range index i maps to array positions 2i and 2i+1. Reads build a PdfNumberRange
 * from both numbers, while set and insert write two PdfNumber items and remove drops both. The
 * static constructor registers a factory so that an existing array can be wrapped as this
 * collection. ToItem and ToObject are not supported because a range never maps to a single array
 * element.
 */
using System;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Objects;
using Objects = GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
    public sealed class PdfNumberRangeCollection : PdfCollection<PdfNumberRange>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Objects.PdfArray items;

        static PdfNumberRangeCollection()
        {
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForArray<PdfNumberRangeCollection>(a => new PdfNumberRangeCollection(a)));
        }

        private PdfNumberRangeCollection(Objects.PdfArray array) : base(ColorValues.Default)
        {
            items = array;
            // The array's State points back to this wrapper, so code holding only the array can
            // reach the collection.
            items.State = this;
        }

        /// <summary>
        /// Initializes a new empty instance of the <see cref="PdfNumberRangeCollection" /> class.
        /// </summary>
        public PdfNumberRangeCollection() : this(Objects.PdfArray.Create())
        {
        }

        /// <summary>
        /// Each range takes two array slots, so the capacity is doubled; a capacity of 3 reserves 6
        /// elements.
        /// </summary>
        internal PdfNumberRangeCollection(int capacity) : this(Objects.PdfArray.Create(capacity * 2))
        {
        }

        internal sealed override PdfBasicCollection Source
        {
            get { return items; }
        }

        internal sealed override Objects.PdfArray GetArray()
        {
            return items;
        }

        private protected override int GetCount()
		{
            // Integer division ignores a trailing unpaired number: an array of 5 numbers gives 2
            // ranges, and position 4 is never read.
            return items.Count / 2;
		}

        private protected override int GetRefCount()
		{
            return items.GetRefCount();
		}

        private protected override PdfNumberRange GetItem(int index)
		{
            if (index < 0 || index >= GetCount())
                throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898108132), index, FormatHelpers.FormatPairValues(0, GetCount() - 1));

            // Range index 2 reads array positions 4 and 5.
            index *= 2;
            // Each element is cast to PdfNumber, so an element of any other type throws
            // InvalidCastException.
            return new PdfNumberRange(((Objects.PdfNumber)items.ResolveItem(index, ElementInfo)).Value,
                ((Objects.PdfNumber)items.ResolveItem(index + 1, ElementInfo)).Value);
        }

        private protected override void SetItem(int index, PdfNumberRange item)
		{
            if (index < 0 || index >= GetCount())
                throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898108191), index, FormatHelpers.FormatPairValues(0, GetCount() - 1));

            index *= 2;
            // The range's values were already normalized by the PdfNumberRange constructor before
            // being wrapped as PdfNumber objects here.
            items.SetResolvedItem(index, ElementInfo, Objects.PdfNumber.Create(item.First));
            items.SetResolvedItem(index + 1, ElementInfo, Objects.PdfNumber.Create(item.Last));
        }

        private protected override void InsertItem(int index, PdfNumberRange item)
		{
            // Unlike get and set, an index equal to Count is allowed, which appends a range at the
            // end.
            if (index < 0 || index > GetCount())
                throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898108178), index, FormatHelpers.FormatPairValues(0, GetCount()));

            index *= 2;
            // First goes in at 2i and Last at 2i+1, which shifts every later pair two positions
            // up.
            items.InsertResolvedItem(index, ElementInfo, Objects.PdfNumber.Create(item.First));
            items.InsertResolvedItem(index + 1, ElementInfo, Objects.PdfNumber.Create(item.Last));
        }

        private protected override void RemoveItem(int index)
		{
            index *= 2;
            // The higher position is removed first so that position 2i still holds First; in the
            // other order, the second removal would take the next range's First instead of this
            // range's Last.
            items.RemoveAt(index + 1);
            items.RemoveAt(index);
        }

        private protected override void ClearItems()
		{
            items.Clear();
        }

        private protected override int IndexOfItem(PdfNumberRange item)
		{
            // Linear search that compares with PdfNumberRange.Equals and returns the first
            // matching range index.
            for (var i = 0; i < GetCount(); ++i)
            {
                if (item.Equals(GetItem(i)))
                    return i;
            }

            return -1;
        }

        private protected override PdfNumberRange ToItem(Objects.PdfBasicObject obj)
		{
            // One range spans two array elements, so there is no single basic object to convert;
            // the pair-aware overrides above are used instead.
            throw new NotSupportedException();
        }

        private protected override Objects.PdfBasicObject ToObject(PdfNumberRange item)
		{
            throw new NotSupportedException();
        }

        /// <summary>
        /// Appends the specified number range pair at the end of the collection.
        /// </summary>
        /// <param name="first">The first number.</param>
        /// <param name="last">The last number.</param>
        public void Add(double first, double last)
        {
            // The PdfNumberRange constructor normalizes both values, and the result goes through
            // the inherited Add.
            Add(new PdfNumberRange(first, last));
        }
    }
}
