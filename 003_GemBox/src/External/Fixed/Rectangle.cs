/*
 * An immutable axis-aligned box, stored as four edges in a space where Top is the smaller Y value.
 * The constructors sort each edge pair so that Left <= Right and Top <= Bottom always hold, which
 * keeps Width and Height non-negative. The two Union methods build the smallest box that covers
 * several boxes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace External.Fixed {
    internal struct Rectangle {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double left;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double top;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double right;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double bottom;

        /// <summary>
        /// Corners may be passed in either order: new Rectangle(10, 40, 2, 5) stores left 2, top 5,
        /// right 10 and bottom 40, so Width is 8 and Height is 35.
        /// </summary>
        public Rectangle(double left, double top, double right, double bottom) {
            if (left <= right) {
                this.left = left;
                this.right = right;
            } else {
                this.left = right;
                this.right = left;
            }

            if (top <= bottom) {
                this.top = top;
                this.bottom = bottom;
            } else {
                this.top = bottom;
                this.bottom = top;
            }
        }

        public Rectangle(Point topLeft, Point bottomRight)
            : this(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y) {
        }

        public double Left {
            get {
                return left;
            }
        }

        public double Top {
            get {
                return top;
            }
        }

        public double Right {
            get {
                return right;
            }
        }

        public double Bottom {
            get {
                return bottom;
            }
        }

        public double Width {
            get {
                return right - left;
            }
        }

        public double Height {
            get {
                return bottom - top;
            }
        }

        public double CenterX {
            get {
                return (left + right) / 2;
            }
        }

        public double CenterY {
            get {
                return (top + bottom) / 2;
            }
        }

        /// <summary>
        /// Scans every rectangle once, keeping the smallest left and top and the largest right and
        /// bottom seen so far. With no rectangles, l stays at double.MaxValue and the result is the
        /// zero-sized box at the origin instead of an inverted one. Example: [0 0, 5 5] and [3 -2,
        /// 8 4] give [0 -2, 8 5].
        /// </summary>
        public static Rectangle Union(IEnumerable<Rectangle> enumerable) {
            double l = double.MaxValue;
            double t = double.MaxValue;

            double r = double.MinValue;
            double b = double.MinValue;

            foreach (Rectangle rectangle in enumerable) {
                if (rectangle.left < l)
                    l = rectangle.Left;

                if (rectangle.top < t)
                    t = rectangle.Top;

                if (rectangle.right > r)
                    r = rectangle.Right;

                if (rectangle.bottom > b)
                    b = rectangle.Bottom;
            }

            if (l != double.MaxValue)
                return new Rectangle(l, t, r, b);
            return new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Gives the same covering box for just two rectangles; both inputs are already ordered, so
        /// the result needs no swapping.
        /// </summary>
        public Rectangle Union(Rectangle rectangle) {
            return new Rectangle(Math.Min(left, rectangle.left), Math.Min(top, rectangle.top), Math.Max(right, rectangle.right), Math.Max(bottom, rectangle.bottom));
        }

        /// <summary>
        /// The invariant culture keeps the decimal separator stable, as in "[1.5 2, 3 4]".
        /// </summary>
        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "[{0} {1}, {2} {3}]", left, top, right, bottom);
        }
    }
}
