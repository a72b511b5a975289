using System;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
    /// <summary>
    /// Represents a point in two-dimensional space.
    /// </summary>
    /// <remarks>GemBox.Pdf.Content.PdfPoint is an immutable (read-only) structure.</remarks>
    internal readonly struct PdfPoint : IEquatable<PdfPoint>
    {
        /// <summary>
        /// Gets the x-axis value of the point.
        /// </summary>
        /// <value>
        /// The x-axis value of the point.
        /// </value>
        public double X { get; }

        /// <summary>
        /// Gets the y-axis value of the point.
        /// </summary>
        /// <value>
        /// The y-axis value of the point.
        /// </value>
        public double Y { get; }

        /// <summary>
        /// Initializes a new instance of GemBox.Pdf.Content.PdfPoint structure.
        /// </summary>
        /// <param name="x">X-axis value of the point.</param>
        /// <param name="y">Y-axis value of the point.</param>
        public PdfPoint(double x, double y)
        {
            // Both coordinates pass through PdfNumber.Verify, so every point made by this
            // constructor, FromDrawing included, gets the same check. default(PdfPoint) skips the
            // constructor and gives an unchecked (0; 0).
            X = PdfNumber.Verify(x);
            Y = PdfNumber.Verify(y);
        }

        /// <summary>
        /// Returns a <see cref="string" /> that is equivalent to the current point.
        /// </summary>
        /// <returns>
        /// <see langword="string" /> that is equivalent to the current point.
        /// </returns>
        public override string ToString()
        {
            // double.ToString() uses the current culture, so the text can vary by machine: "(1.5;
            // 2)" in one culture and "(1,5; 2)" in another. The semicolon keeps the two values
            // apart even when the comma is the decimal separator. Use this only for display, never
            // for PDF output or parsing.
            return "(" + X.ToString() + "; " + Y.ToString() + ")";
        }

        /// <summary>
        /// Returns a value that indicates whether the current object is equal to another GemBox.Pdf.Content.PdfPoint.
        /// </summary>
        /// <param name="other">GemBox.Pdf.Content.PdfPoint to compare against this instance.</param>
        /// <returns>
        /// <see langword="true"/> if GemBox.Pdf.Content.PdfPoints are equal; otherwise <see langword="false"/>.
        /// </returns>
        public bool Equals(PdfPoint other) => PdfDoubleComparer.Default.Equals(X, other.X) && PdfDoubleComparer.Default.Equals(Y, other.Y);

        /// <summary>
        /// Returns a value that indicates whether the current object is equal to the specified object.
        /// </summary>
        /// <param name="obj">Object to compare against this instance.</param>
        /// <returns>
        /// <see langword="true"/> if the object is an equal GemBox.Pdf.Content.PdfPoint; otherwise <see langword="false"/>.
        /// </returns>
        public override bool Equals(object obj) => obj is PdfPoint other && Equals(other);

        /// <summary>
        /// Serves as the default hash function.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="object" />.
        /// </returns>
        public override int GetHashCode() => HashCode.Combine(PdfDoubleComparer.Default.GetHashCode(X), PdfDoubleComparer.Default.GetHashCode(Y));

        /// <summary>
        /// Indicates whether the current <see cref="PdfPoint"/> equals to another <see cref="PdfPoint"/>.
        /// </summary>
        /// <param name="first">First <see cref="PdfPoint"/> to compare.</param>
        /// <param name="second">Second <see cref="PdfPoint"/> to compare.</param>
        /// <returns>
        /// <see langword="true"/> if the current GemBox.Pdf.Content.PdfPoint is equal to the other GemBox.Pdf.Content.PdfPoint; <see langword="false"/> otherwise.
        /// </returns>
        public static bool operator ==(PdfPoint first, PdfPoint second) => first.Equals(second);

        /// <summary>
        /// Indicates whether the current <see cref="PdfPoint"/> does not equals to another <see cref="PdfPoint"/>.
        /// </summary>
        /// <param name="first">First <see cref="PdfPoint"/> to compare.</param>
        /// <param name="second">Second <see cref="PdfPoint" /> to compare.</param>
        /// <returns>
        /// <see langword="true"/> if the current GemBox.Pdf.Content.PdfPoint is not equal to the other GemBox.Pdf.Content.PdfPoint; <see langword="false"/> otherwise.
        /// </returns>
        public static bool operator !=(PdfPoint first, PdfPoint second) => !(first == second);

        /// <summary>
        /// The coordinates are passed as they are. Any transform is applied by the caller, as
        /// AddToDrawingPathContext does.
        /// </summary>
        internal GemBox.Drawing.Point ToDrawing() => new GemBox.Drawing.Point(X, Y);

        /// <summary>
        /// This goes through the constructor, so values coming back from drawing code are verified
        /// again.
        /// </summary>
        internal static PdfPoint FromDrawing(GemBox.Drawing.Point value) => new PdfPoint(value.X, value.Y);
    }
}
