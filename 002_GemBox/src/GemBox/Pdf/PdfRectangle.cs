using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
    /// <summary>
    /// Represents a PDF rectangle object.
    /// </summary>
    /// <remarks>
    /// The rectangle in a PDF document is defined by its left-bottom and right-top corners coordinates
    /// in the PDF coordinate system that starts at the bottom left with its x-axis pointing to the right and the y-axis pointing to the top.
    /// </remarks>
    public sealed partial class PdfRectangle : PdfObject, System.IEquatable<PdfRectangle>
    {
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ArrayElementInfo NumberConverter;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfArray source;
        /// <summary>
        /// NaN marks "not yet computed" for each cached value, so a real NaN coordinate is simply
        /// recomputed on every read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double width = double.NaN;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double height = double.NaN;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double left = double.NaN;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double bottom = double.NaN;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double right = double.NaN;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double top = double.NaN;

        #endregion

        #region Constructors

        static PdfRectangle()
        {
            NumberConverter = new ArrayElementInfo(PdfObjectType2.Number, 96, PdfRequirement.Required, default(PdfRequirement?));
            // Registering the factory here lets a plain four-number array read from a file be
            // wrapped as a PdfRectangle.
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForArray<PdfRectangle>(items => new PdfRectangle(items)));
        }

        private PdfRectangle(PdfArray source)
        {
            this.source = source;
            // The array points back to this rectangle through its State, so the array and the
            // wrapper stay paired one to one.
            this.source.State = this;
            // MakeDeep runs in the constructor, so every path that wraps an array, including the
            // registered factory, gets the same treatment.
            this.source.MakeDeep();
        }

        #endregion

        #region Properties

        internal override PdfBasicCollection Source => source;

        #endregion

        #region Methods

        internal override PdfDictionary GetDictionary() => null;

        internal static PdfRectangle Create(double left, double bottom, double right, double top)
        {
            // The array is built in the order left, bottom, right, top, which matches the order
            // the corner properties read back.
            var source = PdfArray.Create(4);

            source.InsertResolvedItem(0, NumberConverter, PdfNumber.Create(left));
            source.InsertResolvedItem(1, NumberConverter, PdfNumber.Create(bottom));
            source.InsertResolvedItem(2, NumberConverter, PdfNumber.Create(right));
            source.InsertResolvedItem(3, NumberConverter, PdfNumber.Create(top));

            return new PdfRectangle(source);
        }

        /// <summary>
        /// The corner is at (x, y) and the size extends it up and right; for example x=10, y=20
        /// with a size of 100×50 gives 10, 20, 110, 70.
        /// </summary>
        internal static PdfRectangle Create(double x, double y, PdfSize size)
            => Create(x, y, x + size.Width, y + size.Height);

        /// <summary>
        /// Gets the width of the rectangle.
        /// </summary>
        public double Width
        {
            get
            {
                // Width is cached on first read, so it assumes the corners never change after that
                // read; a changed corner would leave a stale width.
                if (double.IsNaN(this.width))
                    this.width = this.Right - this.Left;
                return this.width;
            }
        }

        /// <summary>
        /// Gets the height of the rectangle.
        /// </summary>
        public double Height
        {
            get
            {
                // Height is cached like Width, so the same rule holds: the corners must not change
                // once it has been read.
                if (double.IsNaN(this.height))
                    this.height = this.Top - this.Bottom;
                return this.height;
            }
        }

        internal PdfSize ToSize()
            => new PdfSize(this.Width, this.Height);

        /// <summary>
        /// A zero width or height counts as empty, but negative sizes from reversed corners do not.
        /// </summary>
        internal bool IsEmpty()
            => this.Width == 0 || this.Height == 0;

        internal PdfPoint GetTopLeft()
            => new PdfPoint(this.Left, this.Top);

        /// <summary>
        /// Returns null when the sequence is empty or when any item is null, so callers must handle
        /// a null result.
        /// </summary>
        internal static PdfRectangle Union(IEnumerable<PdfRectangle> rectangles)
        {
            var left = double.MaxValue;
            var bottom = double.MaxValue;
            var right = double.MinValue;
            var top = double.MinValue;

            foreach (var rectangle in rectangles)
            {
                // A single null item makes the whole union null rather than being skipped.
                if (rectangle == null)
                    return null;

                var rectLeft = rectangle.Left;
                var rectBottom = rectangle.Bottom;
                var rectRight = rectangle.Right;
                var rectTop = rectangle.Top;

                if (left > rectLeft)
                    left = rectLeft;
                if (bottom > rectBottom)
                    bottom = rectBottom;
                if (right < rectRight)
                    right = rectRight;
                if (top < rectTop)
                    top = rectTop;
            }

            // Left keeps its MaxValue seed only if no rectangle was seen, which is the empty case;
            // a rectangle whose Left is exactly MaxValue would also end up here.
            if (left == double.MaxValue)
                return null;

            return PdfRectangle.Create(left, bottom, right, top);
        }

        /// <inheritdoc/>
        public override string ToString()
            => FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898108388), new object[] { this.Left, this.Bottom, this.Right, this.Top });

        /// <summary>
        /// Determines whether the specified <see cref="PdfRectangle"/> is equal to the current <see cref="PdfRectangle"/>.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public bool Equals(PdfRectangle other)
            => other != null
               && Comparers.Comparer2.Equals(this.Left, other.Left)
               && Comparers.Comparer2.Equals(this.Bottom, other.Bottom)
               && Comparers.Comparer2.Equals(this.Right, other.Right)
               && Comparers.Comparer2.Equals(this.Top, other.Top);

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="PdfRectangle"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj) => obj is PdfRectangle other && this.Equals(other);

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(
            Comparers.Comparer2.GetHashCode(this.Left),
            Comparers.Comparer2.GetHashCode(this.Bottom),
            Comparers.Comparer2.GetHashCode(this.Right),
            Comparers.Comparer2.GetHashCode(this.Top));

        /// <summary>
        /// The copy is built from the current corner values, so it gets a new array of its own and
        /// does not share the source array.
        /// </summary>
        internal PdfRectangle Clone() => PdfRectangle.Create(this.Left, this.Bottom, this.Right, this.Top);

        #endregion
    }
}
