/*
 * Keeps a content box for a container of block children and updates it through SetContentBounds,
 * which passes the stored box and a new one to CalculateContentBounds. The edge flags come from
 * the blocks themselves. The block reaching furthest left decides whether the left inset is kept,
 * and the block reaching furthest right decides the right one.
 */
using External.Fixed.Structure;
using System.Collections.Generic;
using System.Diagnostics;

namespace External.Fixed.StructureRecognition {
    using Align = External.Fixed.Structure.Align;

    internal abstract class BlockContainerVisual<T> : ContainerVisual<T> where T : Visual {
        private Rectangle contentBounds;

        protected BlockContainerVisual() {
        }


        protected abstract IEnumerable<IBlockVisual> Blocks {
            get;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected Rectangle ContentBounds {
            get {
                return contentBounds;
            }
            set {
                contentBounds = value;
            }
        }

        /// <summary>
        /// The stored box starts as the default Rectangle, and each call replaces it and returns
        /// the new value.
        /// </summary>
        public Rectangle SetContentBounds(Rectangle contentBounds) {
            ContentBounds = CalculateContentBounds(ContentBounds, contentBounds, IsLeftmostBlockStartAligned(), IsRightmostBlockEndAligned());
            return ContentBounds;
        }

        /// <summary>
        /// On a tie in Right the first block found wins, because only a strictly greater edge
        /// replaces it. With no blocks the answer is false, so the right side stays adjustable in
        /// CalculateContentBounds.
        /// </summary>
        private bool IsRightmostBlockEndAligned() {
            double maxRight = double.MinValue;
            IBlockVisual blockVisual = null;

            foreach (IBlockVisual blockVisual2 in Blocks) {
                if (blockVisual2.Bounds.Right > maxRight) {
                    maxRight = blockVisual2.Bounds.Right;
                    blockVisual = blockVisual2;
                }
            }

            if (blockVisual == null)
                return false;

            return blockVisual.Alignment == Align.End || blockVisual.Alignment == Align.Justify;
        }

        /// <summary>
        /// Mirrors IsRightmostBlockEndAligned using the smallest Left; a justified block counts as
        /// aligned to both sides.
        /// </summary>
        private bool IsLeftmostBlockStartAligned() {
            double minLeft = double.MaxValue;
            IBlockVisual blockVisual = null;

            foreach (IBlockVisual blockVisual2 in Blocks) {
                if (blockVisual2.Bounds.Left < minLeft) {
                    minLeft = blockVisual2.Bounds.Left;
                    blockVisual = blockVisual2;
                }
            }

            if (blockVisual == null)
                return false;
            return blockVisual.Alignment == Align.Start || blockVisual.Alignment == Align.Justify;
        }
    }
}
