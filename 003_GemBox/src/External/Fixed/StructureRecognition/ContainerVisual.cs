/*
 * Base for visuals made of other visuals. It joins their text, caches the box covering all
 * children, and walks the tree to invalidate or normalize each level. CalculateContentBounds
 * derives a content box from the insets of a stored box inside Bounds and the edges of a new box,
 * and holds a side fixed when its flag is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace External.Fixed.StructureRecognition {
    internal abstract class ContainerVisual : Visual {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Rectangle? childrenBounds;

        protected ContainerVisual() {
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected abstract IEnumerable<Visual> ChildrenCore {
            get;
        }

        public IEnumerable<Visual> Children {
            get {
                return ChildrenCore;
            }
        }

        /// <summary>
        /// Computed on first read and kept until Invalidate clears it, so a change to a child's
        /// bounds shows here only after invalidation.
        /// </summary>
        public Rectangle ChildrenBounds {
            get {
                if (!childrenBounds.HasValue)
                    childrenBounds = CalculateChildrenBounds();
                return childrenBounds.Value;
            }
        }

        /// <summary>
        /// Joins the children's text in enumeration order, with no separator.
        /// </summary>
        public sealed override string ToText() {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (Visual visual in Children)
                stringBuilder.Append(visual.ToText());
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Clears this container's cache and, when recursive, the cache of every descendant: nested
        /// containers recurse, and other children get their own Invalidate.
        /// </summary>
        public void Invalidate(bool recursive) {
            Invalidate();
            if (!recursive)
                return;

            foreach (Visual child in Children) {
                ContainerVisual containerVisual = child as ContainerVisual;
                if (containerVisual != null)
                    containerVisual.Invalidate(recursive);
                else
                    child.Invalidate();
            }
        }

        public void Normalize(bool recursive) {
            Normalize();
            if (!recursive)
                return;

            foreach (Visual child in Children) {
                ContainerVisual containerVisual = child as ContainerVisual;
                if (containerVisual != null)
                    containerVisual.Normalize(recursive);
                else
                    child.Normalize();
            }
        }

        public override void Invalidate() {
            childrenBounds = null;
        }

        /// <summary>
        /// With no children this is the zero-sized box at the origin, as Rectangle.Union returns
        /// for empty input.
        /// </summary>
        public Rectangle CalculateChildrenBounds() {
            return Rectangle.Union(GetChildrenBounds());
        }

        private IEnumerable<Rectangle> GetChildrenBounds() {
            foreach (Visual child in Children)
                yield return child.Bounds;
        }

        protected IEnumerable<TDescendant> GetDescendants<TDescendant>() where TDescendant : Visual {
            return VisualCollection<Visual>.GetDescendants<TDescendant>(Children);
        }

        /// <summary>
        /// Measures the inset of currentBounds from Bounds on each side, then takes the smaller of
        /// each inset and the matching newBounds edge. The bottom inset is capped at the top inset,
        /// and a side flagged as aligned keeps its current inset. Example: Bounds [0 0, 100 50],
        /// current [10 5, 90 45], new [4 3, 8 6] and no flags give left 4, top 3, right 8 and
        /// bottom 3, so the result is [4 3, 92 47].
        /// </summary>
        protected Rectangle CalculateContentBounds(Rectangle currentBounds, Rectangle newBounds, bool isStartAligned, bool isEndAligned) {
            double actualLeft = currentBounds.Left - Bounds.Left;
            Rectangle bounds = Bounds;
            double actualTop = currentBounds.Top - bounds.Top;
            bounds = Bounds;
            double actualRight = bounds.Right - currentBounds.Right;
            bounds = Bounds;
            Rectangle actual = new Rectangle(actualLeft, actualTop, actualRight, bounds.Bottom - currentBounds.Bottom);
            double top = Math.Min(actual.Top, newBounds.Top);
            double bottom = actual.Bottom;

            if (bottom > top)
                bottom = top;

            bool adjustLeft = !isStartAligned;
            bool adjustRight = !isEndAligned;

            double left, right;
            if (adjustLeft & adjustRight) {
                left = Math.Min(actual.Left, newBounds.Left);
                right = Math.Min(actual.Right, newBounds.Right);
            } else if (adjustLeft) {
                // When only the left side is adjustable and the left and right insets are equal,
                // the left inset copies the right one instead of shrinking.
                right = actual.Right;
                left = DoubleComparer.Equals(actual.Left, actual.Right) ? right : Math.Min(actual.Left, newBounds.Left);
            } else if (adjustRight) {
                left = actual.Left;
                right = DoubleComparer.Equals(actual.Right, actual.Left) ? left : Math.Min(actual.Right, newBounds.Right);
            } else {
                left = actual.Left;
                right = actual.Right;
            }

            bounds = Bounds;
            double resultLeft = bounds.Left + left;
            bounds = Bounds;
            double resultTop = bounds.Top + top;
            bounds = Bounds;
            double resultRight = bounds.Right - right;
            bounds = Bounds;
            return new Rectangle(resultLeft, resultTop, resultRight, bounds.Bottom - bottom);
        }
    }
}
