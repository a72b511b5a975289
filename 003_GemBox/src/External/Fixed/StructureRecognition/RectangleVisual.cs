/*
 * Content visual for a rectangle that carries an integer color. It contributes no text and prints
 * its type with its bounds.
 */
using System;
using System.Globalization;

using External.Fixed.Structure;

namespace External.Fixed.StructureRecognition
{
    internal sealed class RectangleVisual : ContentVisual, IComparable<RectangleVisual>
    {
        public RectangleVisual(Rectangle rectangle, int color)
            : base(rectangle)
        {
            SetColor(color);
        }

        public int Color => this.color;
        private void SetColor(int color) => this.color = color;

        public override VisualType VisualType => VisualType.Rectangle;

        public override string ToText() => string.Empty;

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}", VisualType, Bounds);
        }

        /// <summary>
        /// Exposes the base visual ordering through IComparable&lt;RectangleVisual&gt; by hiding
        /// the inherited CompareTo.
        /// </summary>
        public new int CompareTo(RectangleVisual other)
        {
            return base.CompareTo(other);
        }

        int color;
    }
}
