/*
 * Wraps a four-number PDF array, in left, bottom, right, top order, as a rectangle whose array is
 * made deep read-only once wrapped. Edges are normalized on read: Left and Right are the min and
 * max of entries 0 and 2, and Bottom and Top are the min and max of entries 1 and 3, so reversed
 * corners describe the same rectangle. Each edge, plus the width and height, is computed on first
 * use and cached in a field that starts as NaN. Equality and hashing compare the normalized edges
 * through PdfDoubleComparer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
    [DebuggerDisplay("Left = {Left}, Bottom = {Bottom}, Right = {Right}, Top = {Top}")]
    internal sealed class PdfRectangle : PdfObject, IEquatable<PdfRectangle>
    {
        /// <summary>
        /// Each of the four entries is a required number.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfArrayItemInfo ItemInfo = new PdfArrayItemInfo
        (
            PdfValueTypes.Number,
            96,
            PdfValueOptions.Required
        );

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfArray array;


        internal override PdfBasicCollection Source => array;

        internal override PdfDictionary? Dictionary => null;


        /// <summary>
        /// Stores the values in the given order without reordering, since normalization happens on
        /// read. Create(10, 20, 0, 5) reads back as Left 0, Bottom 5, Right 10, Top 20.
        /// </summary>
        internal static PdfRectangle Create(double left, double bottom, double right, double top)
        {
            var array = PdfArray.Create(4);
            array.InsertValue(0, ItemInfo, PdfNumber.Create(left));
            array.InsertValue(1, ItemInfo, PdfNumber.Create(bottom));
            array.InsertValue(2, ItemInfo, PdfNumber.Create(right));
            array.InsertValue(3, ItemInfo, PdfNumber.Create(top));
            return new PdfRectangle(array);
        }

        internal static PdfRectangle Create(double left, double bottom, PdfSize size)
        {
            // A negative size gives right below left, which the edge getters then swap back.
            return Create(left, bottom, left + size.Width, bottom + size.Height);
        }

        static PdfRectangle()
        {
            // Lets the collection layer wrap an array in a PdfRectangle.
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromArray(array => new PdfRectangle(array)));
        }

        private PdfRectangle(PdfArray array)
        {
            this.array = array;
            this.array.AttachedObject = this;
            // With the array locked, the cached edge values below cannot fall out of step with it.
            this.array.SetDeepReadOnly();
        }


        /// <summary>
        /// NaN means not computed yet; each getter fills its field on first read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double left = double.NaN;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double bottom = double.NaN;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double right = double.NaN;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double top = double.NaN;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double width = double.NaN;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double height = double.NaN;


        public double Left
        {
            get
            {
                if (double.IsNaN(left))
                {
                    // For entries [10 20 0 5], Left is min(10, 0) = 0.
                    left = Math.Min(
                        array.GetValue<PdfNumber>(0, ItemInfo).Value,
                        array.GetValue<PdfNumber>(2, ItemInfo).Value);
                }

                return left;
            }
        }

        public double Bottom
        {
            get
            {
                if (double.IsNaN(bottom))
                {
                    bottom = Math.Min(
                        array.GetValue<PdfNumber>(1, ItemInfo).Value,
                        array.GetValue<PdfNumber>(3, ItemInfo).Value);
                }

                return bottom;
            }
        }

        public double Right
        {
            get
            {
                if (double.IsNaN(right))
                {
                    right = Math.Max(
                        array.GetValue<PdfNumber>(0, ItemInfo).Value,
                        array.GetValue<PdfNumber>(2, ItemInfo).Value);
                }

                return right;
            }
        }

        public double Top
        {
            get
            {
                if (double.IsNaN(top))
                {
                    top = Math.Max(
                        array.GetValue<PdfNumber>(1, ItemInfo).Value,
                        array.GetValue<PdfNumber>(3, ItemInfo).Value);
                }

                return top;
            }
        }

        /// <summary>
        /// Because Right is a max and Left a min of the same two entries, the width is never
        /// negative for ordinary numbers.
        /// </summary>
        public double Width
        {
            get
            {
                if (double.IsNaN(width))
                    width = Right - Left;

                return width;
            }
        }

        public double Height
        {
            get
            {
                if (double.IsNaN(height))
                    height = Top - Bottom;

                return height;
            }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfSize Size => new PdfSize(Width, Height);

        /// <summary>
        /// Uses exact comparison with zero, so a tiny but nonzero width does not count as empty.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsEmpty => Width == 0 || Height == 0;


        public override string ToString()
        {
            return Messages.Format("Left = {0}, Bottom = {1}, Right = {2}, Top = {3}", Left, Bottom, Right, Top);
        }


        /// <summary>
        /// Compares normalized edges, so [0 0 10 20] equals [10 20 0 0].
        /// </summary>
        public bool Equals(PdfRectangle? other)
        {
            return other != null
                && PdfDoubleComparer.Default.Equals(Left, other.Left)
                && PdfDoubleComparer.Default.Equals(Bottom, other.Bottom)
                && PdfDoubleComparer.Default.Equals(Right, other.Right)
                && PdfDoubleComparer.Default.Equals(Top, other.Top);
        }

        public override bool Equals(object? obj)
        {
            return obj is PdfRectangle other && Equals(other);
        }

        /// <summary>
        /// Uses the same comparer as Equals, so rectangles that compare equal get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(
                PdfDoubleComparer.Default.GetHashCode(Left),
                PdfDoubleComparer.Default.GetHashCode(Bottom),
                PdfDoubleComparer.Default.GetHashCode(Right),
                PdfDoubleComparer.Default.GetHashCode(Top));
        }


        /// <summary>
        /// Builds a new array from the normalized edges, so a clone of a reversed rectangle stores
        /// its corners in left, bottom, right, top order.
        /// </summary>
        internal PdfRectangle Clone()
        {
            return Create(Left, Bottom, Right, Top);
        }
    }
}
