/*
 * A leaf visual whose bounds are fixed at construction and which sorts in reading order: by Top
 * first, then by Left when the tops compare equal.
 */
using System;

namespace External.Fixed.StructureRecognition {
    internal abstract class ContentVisual : Visual, IComparable<ContentVisual> {
        internal ContentVisual(Rectangle bounds) {
            Bounds = bounds;
        }

        public int CompareTo(ContentVisual other) {
            int result = DoubleComparer.Compare(Bounds.Top, other.Bounds.Top);
            if (result == 0)
                result = DoubleComparer.Compare(Bounds.Left, other.Bounds.Left);

            return result;
        }
    }
}
