/*
 * Gives a container a typed child list and exposes it through the untyped ChildrenCore
 * enumeration. It can also split a content box into horizontal bands, one per child, that block
 * children use as their space.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace External.Fixed.StructureRecognition {
    internal abstract class ContainerVisual<T> : ContainerVisual where T : Visual {
        private VisualCollection<T> children;

        internal ContainerVisual() {
            SetChildren(new VisualCollection<T>());
        }

        public VisualCollection<T> Children {
            get {
                return children;
            }
        }

        private void SetChildren(VisualCollection<T> value) {
            children = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override IEnumerable<Visual> ChildrenCore {
            get {
                foreach (Visual child in Children)
                    yield return child;
            }
        }

        /// <summary>
        /// Each child's band runs from the previous band's bottom to the next child's Top, and the
        /// last band ends at contentBounds.Bottom; every band spans the full content width. With
        /// content top 0, bottom 100 and children at tops 0, 30 and 70, the bands are 0–30, 30–70
        /// and 70–100. A child that is not a block gets no band but still moves top on.
        /// </summary>
        public void SetBlockSpaceIndent(Rectangle contentBounds) {
            double top = contentBounds.Top;
            int index = 0;
            double bottom;
            for (; index < Children.Count; index++) {
                bottom = index < Children.Count - 1 ? Children[index + 1].Bounds.Top : contentBounds.Bottom;
                IBlockVisual blockVisual = Children[index] as IBlockVisual;
                if (blockVisual != null)
                    blockVisual.SetSpaceIndent(new Rectangle(contentBounds.Left, top, contentBounds.Right, bottom));

                top = bottom;
            }
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "Type = {0}, ChildrenCount = {1}, Text = \"{2}\"", VisualType, Children.Count, ToText());
        }
    }
}
