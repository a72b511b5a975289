/*
 * Merges thin rectangles into one border line. The first rectangle fixes the orientation, colour,
 * thickness and centre line. TryAdd accepts a further rectangle only when it matches all of these
 * and touches or overlaps the line along its length, and then grows Bounds to cover it.
 */
using External.Fixed.Structure;
using System;

namespace External.Fixed.StructureRecognition {
    internal sealed class BorderLineVisual : ContainerVisual<RectangleVisual> {
        public BorderLineVisual(RectangleVisual line) {
            Children.Add(line);
            Bounds = line.Bounds;
        }

        public override VisualType VisualType {
            get {
                return VisualType.BorderLine;
            }
        }

        public bool IsVertical {
            get {
                return IsVerticalBounds(Children[0].Bounds);
            }
        }

        /// <summary>
        /// Gives the line's centre across its thickness: the X centre of a vertical line and the Y
        /// centre of a horizontal one. Width below is the thickness in the same sense.
        /// </summary>
        public double Position {
            get {
                if (!IsVertical)
                    return Bounds.CenterY;
                return Bounds.CenterX;
            }
        }

        public double Width {
            get {
                if (!IsVertical)
                    return Bounds.Height;
                return Bounds.Width;
            }
        }

        public int Color {
            get {
                return Children[0].Color;
            }
        }

        public bool TryAdd(RectangleVisual rectangle) {
            bool isVertical;
            if ((isVertical = IsVerticalBounds(rectangle.Bounds)) != IsVertical)
                return false;

            if (rectangle.Color != Color)
                return false;

            if ((isVertical ? DoubleComparer.Compare(rectangle.Bounds.Width, Bounds.Width) : DoubleComparer.Compare(rectangle.Bounds.Height, Bounds.Height)) != 0)
                return false;

            if ((isVertical ? DoubleComparer.Compare(rectangle.Bounds.CenterX, Bounds.CenterX) : DoubleComparer.Compare(rectangle.Bounds.CenterY, Bounds.CenterY)) != 0)
                return false;

            // Rejects a gap along the line: the later of the two starts must not pass the earlier
            // of the two ends. For a vertical line spanning Y 0 to 50, a piece spanning 50 to 80
            // compares 50 with 50, is accepted, and the line then spans 0 to 80.
            if ((isVertical ? DoubleComparer.Compare(Math.Max(rectangle.Bounds.Top, Bounds.Top), Math.Min(rectangle.Bounds.Bottom, Bounds.Bottom)) : DoubleComparer.Compare(Math.Max(rectangle.Bounds.Left, Bounds.Left), Math.Min(rectangle.Bounds.Right, Bounds.Right))) > 0)
                return false;

            Children.Add(rectangle);
            Bounds = Bounds.Union(rectangle.Bounds);
            return true;
        }

        /// <summary>
        /// A rectangle whose height and width compare equal counts as horizontal.
        /// </summary>
        private static bool IsVerticalBounds(Rectangle bounds) {
            return DoubleComparer.Compare(bounds.Height, bounds.Width) > 0;
        }
    }
}
