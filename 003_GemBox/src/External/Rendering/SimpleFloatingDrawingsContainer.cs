/*
 * Acts as a floating-drawing area over one fixed rectangle taken from an Area. The content box
 * keeps the area's position while the box has the same size at the origin, and both act as the
 * single text column and root for layout. The floating drawings list is created on first access
 * through the container interface, and fit and maximum-rect queries are forwarded to the core
 * methods.
 */
using System.Collections.Generic;
using GemBox.Drawing;
using GemBox.Pagination;
using External.Rendering.Shapes;

namespace External.Rendering {
    internal sealed class SimpleFloatingDrawingsContainer : IFloatingDrawingsContainer, IFloatingDrawingArea {
        #region Private fields

        private Rect box;
        private Rect contentBox;

        /// <summary>
        /// Stays null until the container getter first runs, which is why HasAnyFloatingDrawing
        /// checks for null.
        /// </summary>
        private List<FormattedDrawingObject> floatingDrawings;

        #endregion

        #region Constructors

        public SimpleFloatingDrawingsContainer(Area area) {
            // For an area at (50, 20) sized 300x400, contentBox is (50, 20, 300, 400) and box is
            // (0, 0, 300, 400).
            this.contentBox = new Rect(area.X, area.Y, area.Width, area.Height);
            this.box = new Rect(0, 0, area.Width, area.Height);
        }

        #endregion

        #region Public properties

        public bool HasAnyFloatingDrawing {
            // Reads the field directly so checking for drawings never allocates the list.
            get { return floatingDrawings != null && floatingDrawings.Count > 0; }
        }

        #endregion

        #region IFloatingDrawingsContainer

        List<FormattedDrawingObject> IFloatingDrawingsContainer.FloatingDrawings {
            get {
                // Created lazily so callers can add to the returned list straight away.
                if (floatingDrawings == null)
                    floatingDrawings = new List<FormattedDrawingObject>();

                return floatingDrawings;
            }
        }

        Rect IFloatingDrawingsContainer.GetMaxRect(ref Rect sourceRect, double actualSourceWidth) {
            return this.GetMaxRectCore(ref sourceRect, actualSourceWidth);
        }

        bool IFloatingDrawingsContainer.DoesFit(ref Rect contentRect, out double? newX, out bool newLine) {
            return this.DoesFitCore(ref contentRect, out newX, out newLine);
        }

        bool IFloatingDrawingsContainer.DoesFitInRtl(ref Rect contentRect, out double? newX, out bool newLine) {
            return this.DoesFitInRtlCore(ref contentRect, out newX, out newLine);
        }

        #endregion

        #region IFloatingDrawingArea members

        /// <summary>
        /// The setters replace each rectangle on its own; changing one does not update the other.
        /// </summary>
        Rect IFloatingDrawingArea.Box { get { return this.box; } set { this.box = value; } }

        Rect IFloatingDrawingArea.ContentBox { get { return this.contentBox; } set { this.contentBox = value; } }

        /// <summary>
        /// The text column spans the whole content box, so there is one column only.
        /// </summary>
        double IFloatingDrawingArea.CurrentTextColumnLeft {
            get { return this.contentBox.Left; }
        }

        double IFloatingDrawingArea.CurrentTextColumnWidth {
            get { return this.contentBox.Width; }
        }

        bool IFloatingDrawingArea.CoercePositionIfDrawingAffectsLayout {
            // Always true for this area.
            get { return true; }
        }

        IFloatingDrawingArea IFloatingDrawingArea.RootArea {
            // The area is its own root; it has no enclosing area.
            get { return this; }
        }

        #endregion
    }
}
