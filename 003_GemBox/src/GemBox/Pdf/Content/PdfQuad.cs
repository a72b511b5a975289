using GemBox.Drawing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Pdf.Content
{
    /// <summary>
    /// Represents a quadrilateral with four arbitrary points in 2D space.
    /// </summary>
    internal struct PdfQuad : IEquatable<PdfQuad>
    {
        /// <summary>
        /// The struct is mutable and Inflate and InflateSimple change these fields in place.
        /// Calling them on a copy, such as a value read from a property or a readonly field,
        /// changes only that copy.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfPoint point0, point1, point2, point3;

        /// <summary>
        /// Initializes a new instance of GemBox.Pdf.Content.PdfQuad structure.
        /// </summary>
        /// <param name="point0">First corner of GemBox.Pdf.Content.PdfQuad.</param>
        /// <param name="point1">Second corner of GemBox.Pdf.Content.PdfQuad.</param>
        /// <param name="point2">Third corner of GemBox.Pdf.Content.PdfQuad.</param>
        /// <param name="point3">Fourth corner of GemBox.Pdf.Content.PdfQuad.</param>
        public PdfQuad(PdfPoint point0, PdfPoint point1, PdfPoint point2, PdfPoint point3)
        {
            this.point0 = point0;
            this.point1 = point1;
            this.point2 = point2;
            this.point3 = point3;
        }

        /// <summary>
        /// Initializes a new instance of GemBox.Pdf.Content.PdfQuad structure.
        /// </summary>
        /// <param name="left">Lowest possible X coordinate of the GemBox.Pdf.Content.PdfQuad.</param>
        /// <param name="bottom">Lowest possible Y coordinate of the GemBox.Pdf.Content.PdfQuad.</param>
        /// <param name="right">Highest possible X coordinate of the GemBox.Pdf.Content.PdfQuad.</param>
        /// <param name="top">Highest possible Y coordinate of the GemBox.Pdf.Content.PdfQuad.</param>
        public PdfQuad(double left, double bottom, double right, double top)
        {
            // The corners run bottom-left, bottom-right, top-right, top-left, which is
            // counter-clockwise when Y points up. InflateSimple's signs and Inflate's outward
            // direction both depend on this order.
            point0 = new PdfPoint(left, bottom);
            point1 = new PdfPoint(right, bottom);
            point2 = new PdfPoint(right, top);
            point3 = new PdfPoint(left, top);
        }

        internal PdfQuad(PdfRect rect) : this(rect.Left, rect.Bottom, rect.Right, rect.Top) { }

        /// <summary>
        /// Gets the first corner of the GemBox.Pdf.Content.PdfQuad structure.
        /// </summary>
        /// <value>
        /// The first corner of the GemBox.Pdf.Content.PdfQuad structure.
        /// </value>
        public PdfPoint Point0 => point0;

        /// <summary>
        /// Gets the second corner of the GemBox.Pdf.Content.PdfQuad structure.
        /// </summary>
        /// <value>
        /// The second corner of the GemBox.Pdf.Content.PdfQuad structure.
        /// </value>
        public PdfPoint Point1 => point1;

        /// <summary>
        /// Gets the third corner of the GemBox.Pdf.Content.PdfQuad structure.
        /// </summary>
        /// <value>
        /// The third corner of the GemBox.Pdf.Content.PdfQuad structure.
        /// </value>
        public PdfPoint Point2 => point2;

        /// <summary>
        /// Gets the fourth corner of the GemBox.Pdf.Content.PdfQuad structure.
        /// </summary>
        /// <value>
        /// The fourth corner of the GemBox.Pdf.Content.PdfQuad structure.
        /// </value>
        public PdfPoint Point3 => point3;

        /// <summary>
        /// Gets the lowest X coordinate of the GemBox.Pdf.Content.PdfQuad structure.
        /// </summary>
        /// <value>
        /// The lowest X coordinate of the GemBox.Pdf.Content.PdfQuad structure.
        /// </value>
        public double Left => Math.Min(Math.Min(point0.X, point1.X), Math.Min(point2.X, point3.X));

        /// <summary>
        /// Gets the lowest Y coordinate of the GemBox.Pdf.Content.PdfQuad structure.
        /// </summary>
        /// <value>
        /// The lowest Y coordinate of the GemBox.Pdf.Content.PdfQuad structure.
        /// </value>
        public double Bottom => Math.Min(Math.Min(point0.Y, point1.Y), Math.Min(point2.Y, point3.Y));

        /// <summary>
        /// Gets the highest X coordinate of the GemBox.Pdf.Content.PdfQuad structure.
        /// </summary>
        /// <value>
        /// The highest X coordinate of the GemBox.Pdf.Content.PdfQuad structure.
        /// </value>
        public double Right => Math.Max(Math.Max(point0.X, point1.X), Math.Max(point2.X, point3.X));

        /// <summary>
        /// Gets the highest Y coordinate of the GemBox.Pdf.Content.PdfQuad structure.
        /// </summary>
        /// <value>
        /// The highest Y coordinate of the GemBox.Pdf.Content.PdfQuad structure.
        /// </value>
        public double Top => Math.Max(Math.Max(point0.Y, point1.Y), Math.Max(point2.Y, point3.Y));

        /// <summary>
        /// Bounds is the axis-aligned box around all four corners, so a rotated quad gets a larger
        /// box. The diamond (1; 0), (2; 1), (1; 2), (0; 1) gives left 0, bottom 0, width 2, height
        /// 2.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfRect Bounds
        {
            get
            {
                // Left and Bottom are kept in locals because each property takes four minimums
                // every time it is read.
                var left = Left;
                var bottom = Bottom;
                return new PdfRect(left, bottom, Right - left, Top - bottom);
            }
        }

        /// <summary>
        /// Returns a <see cref="string" /> that is equivalent to the current GemBox.Pdf.Content.PdfQuad.
        /// </summary>
        /// <returns>
        /// <see langword="string" /> that is equivalent to the current GemBox.Pdf.Content.PdfQuad.
        /// </returns>
        public override string ToString() => $"{point0}, {point1}, {point2}, {point3}";

        /// <summary>
        /// Returns a value that indicates whether the current object is equal to another GemBox.Pdf.Content.PdfQuad.
        /// </summary>
        /// <param name="other">GemBox.Pdf.Content.PdfQuad to compare against this instance.</param>
        /// <returns>
        /// <see langword="true"/> if GemBox.Pdf.Content.PdfQuads are equal; otherwise <see langword="false"/>.
        /// </returns>
        public bool Equals(PdfQuad other) =>
            point0.Equals(other.point0) &&
            point1.Equals(other.point1) &&
            point2.Equals(other.point2) &&
            point3.Equals(other.point3);

        /// <summary>
        /// Returns a value that indicates whether the current object is equal to the specified object.
        /// </summary>
        /// <param name="obj">Object to compare against this instance.</param>
        /// <returns>
        /// <see langword="true"/> if the object is an equal GemBox.Pdf.Content.PdfQuad; otherwise <see langword="false"/>.
        /// </returns>
        public override bool Equals(object obj) => obj is PdfQuad other && Equals(other);

        /// <summary>
        /// Serves as the default hash function.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="object" />.
        /// </returns>
        public override int GetHashCode() =>
            HashCode.Combine(
                PdfDoubleComparer.Default.GetHashCode(point0.X),
                PdfDoubleComparer.Default.GetHashCode(point0.Y),
                PdfDoubleComparer.Default.GetHashCode(point1.X),
                PdfDoubleComparer.Default.GetHashCode(point1.Y),
                PdfDoubleComparer.Default.GetHashCode(point2.X),
                PdfDoubleComparer.Default.GetHashCode(point2.Y),
                PdfDoubleComparer.Default.GetHashCode(point3.X),
                PdfDoubleComparer.Default.GetHashCode(point3.Y));

        /// <summary>
        /// Indicates whether the current <see cref="PdfQuad" /> equals to another <see cref="PdfQuad" />.
        /// </summary>
        /// <param name="first">First <see cref="PdfQuad" /> to compare.</param>
        /// <param name="second">Second <see cref="PdfQuad" /> to compare.</param>
        /// <returns>
        /// <see langword="true"/> if the current GemBox.Pdf.Content.PdfQuad is equal to the other GemBox.Pdf.Content.PdfQuad; <see langword="false"/> otherwise.
        /// </returns>
        public static bool operator ==(PdfQuad first, PdfQuad second) => first.Equals(second);

        /// <summary>
        /// Indicates whether the current <see cref="PdfQuad"/> does not equals to another <see cref="PdfQuad"/>.
        /// </summary>
        /// <param name="first">First <see cref="PdfQuad"/> to compare.</param>
        /// <param name="second">Second <see cref="PdfQuad" /> to compare.</param>
        /// <returns>
        /// <see langword="true"/> if the current GemBox.Pdf.Content.PdfQuad is not equal to the other GemBox.Pdf.Content.PdfQuad; <see langword="false"/> otherwise.
        /// </returns>
        public static bool operator !=(PdfQuad first, PdfQuad second) => !(first == second);

        /// <summary>
        /// Each corner moves diagonally by padding. The signs assume the corner order from the
        /// left/bottom/right/top constructor. For (0, 0, 10, 5) and padding 1 the result is (-1,
        /// -1, 11, 6). A negative padding shrinks the quad.
        /// </summary>
        internal void InflateSimple(double padding)
        {
            point0 = new PdfPoint(point0.X - padding, point0.Y - padding);
            point1 = new PdfPoint(point1.X + padding, point1.Y - padding);
            point2 = new PdfPoint(point2.X + padding, point2.Y + padding);
            point3 = new PdfPoint(point3.X - padding, point3.Y + padding);
        }

        /// <summary>
        /// Each corner is transformed as it is added, so the quad itself is left unchanged. The
        /// figure starts at point0 and follows the corner order. No line from point3 back to point0
        /// is added here.
        /// </summary>
        internal Path.Context AddToDrawingPathContext(Path.Context context, bool isFilled, bool isStroked, Matrix transform) => context
            .BeginFigure(transform.Transform(point0.ToDrawing()), isFilled, isStroked)
            .LineTo(transform.Transform(point1.ToDrawing()), isStroked, false)
            .LineTo(transform.Transform(point2.ToDrawing()), isStroked, false)
            .LineTo(transform.Transform(point3.ToDrawing()), isStroked, false);

        /// <summary>
        /// Determines whether provided <see cref="PdfPoint"/> is contained within PdfQuad.
        /// </summary>
        /// <param name="p"><see cref="PdfPoint"/>.</param>
        /// <param name="acceptOnLine">Indication if <see cref="PdfPoint"/> can be located on the PdfQuad edge.</param>
        /// <returns>Determines whether <see cref="PdfPoint"/> is contained within PdfQuad.</returns>
        internal bool Contains(PdfPoint p, bool acceptOnLine = true) => Point.IsPointInsidePoly(GetDrawingPoints().ToArray(), p.ToDrawing(), acceptOnLine);

        internal IEnumerable<Point> GetDrawingPoints() => GetPoints().Select(x => x.ToDrawing());

        internal IEnumerable<PdfPoint> GetIntersections(PdfQuad other) =>
            Point.GetIntersection(GetDrawingPoints().ToArray(), other.GetDrawingPoints().ToArray()).Select(PdfPoint.FromDrawing);

        /// <summary>
        /// This order sets the polygon used by the containment and intersection tests, so it has to
        /// match the corner order.
        /// </summary>
        internal IEnumerable<PdfPoint> GetPoints()
        {
            yield return point0;
            yield return point1;
            yield return point2;
            yield return point3;
        }

        /// <summary>
        /// Returns the axis-aligned box around all input quads, and the sequence is read only once.
        /// For (0, 0, 2, 2) and (1, 1, 3, 4) the result is (0, 0, 3, 4). An empty sequence gives
        /// default(PdfQuad), with all four corners at (0; 0).
        /// </summary>
        internal static PdfQuad Union(IEnumerable<PdfQuad> boundsEnumerable)
        {
            // The seeds sit at the far ends of the range so the first quad always replaces them.
            // double.MinValue is the most negative double, not the smallest positive one.
            var minX = double.MaxValue;
            var minY = double.MaxValue;
            var maxX = double.MinValue;
            var maxY = double.MinValue;

            foreach (var point in boundsEnumerable)
            {
                var pointMinX = point.Left;
                var pointMinY = point.Bottom;
                var pointMaxX = point.Right;
                var pointMaxY = point.Top;

                if (minX > pointMinX) { minX = pointMinX; }
                if (minY > pointMinY) { minY = pointMinY; }
                if (maxX < pointMaxX) { maxX = pointMaxX; }
                if (maxY < pointMaxY) { maxY = pointMaxY; }
            }

            // With no elements, minX is still at its seed. That case returns the default quad
            // rather than a box from MaxValue to MinValue.
            if (minX == double.MaxValue) { return new PdfQuad(); }
            return new PdfQuad(minX, minY, maxX, maxY);
        }

        /// <summary>
        /// Every edge moves along its unit normal, and each corner moves by the sum of the normals
        /// of its two edges. For counter-clockwise corners the normals point outward; for clockwise
        /// corners they point inward. For (0, 0, 10, 5) and value 1, the normal of edge point0 to
        /// point1 is (0; -1), point0 moves to (-1; -1), and the result matches InflateSimple. At
        /// right-angled corners each edge moves exactly value.
        /// </summary>
        internal void Inflate(double value)
        {
            var left = new Point(point1.Y - point0.Y, point0.X - point1.X).Normalized();
            var bottom = new Point(point2.Y - point1.Y, point1.X - point2.X).Normalized();
            var right = new Point(point3.Y - point2.Y, point2.X - point3.X).Normalized();
            var top = new Point(point0.Y - point3.Y, point3.X - point0.X).Normalized();

            // A negative value moves the edges the opposite way.
            var leftValue = left * value;
            var bottomValue = bottom * value;
            var rightValue = right * value;
            var topValue = top * value;

            // Each corner sits on two edges, the one ending at it and the one starting from it, so
            // it takes both of their offsets.
            point0 = new PdfPoint(point0.X + topValue.X + leftValue.X, point0.Y + topValue.Y + leftValue.Y);
            point1 = new PdfPoint(point1.X + leftValue.X + bottomValue.X, point1.Y + leftValue.Y + bottomValue.Y);
            point2 = new PdfPoint(point2.X + bottomValue.X + rightValue.X, point2.Y + bottomValue.Y + rightValue.Y);
            point3 = new PdfPoint(point3.X + rightValue.X + topValue.X, point3.Y + rightValue.Y + topValue.Y);
        }

        /// <summary>
        /// Determines whether PdfQuad intersects this PdfQuad.
        /// </summary>
        /// <param name="other">The PdfQuad to test.</param>
        /// <returns>true if this PdfQuad intersects the other PdfQuad.</returns>
        internal bool Intersects(PdfQuad other) => Point.Intersects(GetDrawingPoints().ToArray(), other.GetDrawingPoints().ToArray());

        /// <summary>
        /// Determines whether PdfPoint is inside Poly created from Quad Points.
        /// </summary>
        /// <param name="point">The PdfPoint to test.</param>
        /// <returns>true if the PdfPoint is inside or on the edge of this PdfQuad.</returns>
        internal bool IsPointInsidePoly(PdfPoint point) => Point.IsPointInsidePoly(GetDrawingPoints().ToArray(), point.ToDrawing(), true);

        /// <summary>
        /// The defaults are a nonzero fill rule, filled, not stroked and no transform.
        /// </summary>
        internal Path ToDrawingPath() => ToDrawingPath(FillRule.Nonzero, true, false, Matrix.Identity);

        /// <summary>
        /// Each call builds a new path, so callers cannot share or change a cached one.
        /// </summary>
        internal Path ToDrawingPath(FillRule fillRule, bool isFilled, bool isStroked, Matrix transform) =>
            AddToDrawingPathContext(new Path().Open().SetFillRule(fillRule), isFilled, isStroked, transform).Close();
    }
}
