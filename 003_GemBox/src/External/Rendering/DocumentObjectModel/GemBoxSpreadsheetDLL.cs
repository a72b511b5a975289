using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
namespace External.Rendering.DocumentObjectModel {
    /// <summary>
    /// Represents a paragraph element leaf.
    /// </summary>
    /// <remarks>A leaf represents the last (bottom-most) branch of the document object model tree.</remarks>
    internal abstract class ParagraphElementLeaf : ParagraphElement {
        public abstract ParagraphRenderer.FormatResult Format(ParagraphRenderer renderer);

        public abstract void Render(ParagraphRenderer renderer, GemBox.Drawing.DrawingContext drawingContext);

        public abstract double MeasureWidth(ParagraphRenderer renderer);

        public abstract bool AppendWordPart(External.Rendering.Hyphenation.Hyphenator hyphenator);

        public virtual bool IsFloatingLeaf {
            get { return false; }
        }

        #region Methods (navigation)

        /// <summary>
        /// Gets the nearest succeeding leaf.
        /// </summary>
        /// <returns>Returns the nearest succeeding leaf.</returns>
        public ParagraphElementLeaf GetNextLeaf() {
            ParagraphElement paragraphElement = this;
            do {
                ParagraphElement next = paragraphElement.Next;
                var nextLeaf = next as ParagraphElementLeaf;
                // A non-leaf sibling is assumed to be a container; descend through its first
                // children until a leaf or an empty container is reached.
                while (next != null && nextLeaf == null) {
                    // The cast throws if a non-leaf element does not implement
                    // IParagraphElementsContainer, so every non-leaf paragraph element must be a
                    // container.
                    next = ((IParagraphElementsContainer)next).Elements.First;
                    nextLeaf = next as ParagraphElementLeaf;
                }
                // When the descent ends on an empty container, nextLeaf stays null and the search
                // climbs to the parent instead, so empty containers are skipped.
                if (nextLeaf != null)
                    return nextLeaf;
                // Climbing stops once the parent collection's container is not a ParagraphElement,
                // which means the paragraph level has been passed and the result is null.
                var container = paragraphElement.ParentCollection.Container as ParagraphElement;
                paragraphElement = container;
            } while (paragraphElement != null);
            return null;
        }
        /// <summary>
        /// Gets the nearest preceding leaf.
        /// </summary>
        /// <returns>Returns the nearest preceding leaf.</returns>
        public ParagraphElementLeaf GetPreviousLeaf() {
            ParagraphElement paragraphElement = this;
            do {
                ParagraphElement previous = paragraphElement.Previous;
                if (previous != null) {
                    var previousLeaf = previous as ParagraphElementLeaf;
                    // As in GetNextLeaf, descending into an empty container makes Elements.Last
                    // null, and the search then climbs to the parent, skipping that container.
                    while (previous != null && previousLeaf == null) {
                        previous = ((IParagraphElementsContainer)previous).Elements.Last;
                        previousLeaf = previous as ParagraphElementLeaf;
                    }
                    // The nearest preceding leaf is the deepest last descendant of the nearest
                    // previous sibling, found at the lowest ancestor level that has one.
                    if (previousLeaf != null)
                        return previousLeaf;
                }
                // With no previous sibling at this level, the search moves one level up and tries
                // the parent's previous sibling.
                var container = paragraphElement.ParentCollection.Container as ParagraphElement;
                paragraphElement = container;
            } while (paragraphElement != null);
            return null;
        }
        /// <summary>
        /// Gets the nearest ancestor of the given type.
        /// </summary>
        /// <typeparam name="T">The type of the paragraph element.</typeparam>
        /// <returns>Returns the nearest ancestor of the given type.</returns>
        public T GetParagraphElementAncestor<T>() where T : ParagraphElement, IParagraphElementsContainer {
            // The search starts at the parent's container, so the leaf itself is never returned,
            // even if it were of type T.
            var container = this.ParentCollection.Container;
            var previousElement = container as ParagraphElement;
            // The walk stops at the first container that is not a ParagraphElement, so only
            // ancestors inside the paragraph element tree are considered.
            while (previousElement != null) {
                var element = container as T;
                if (element != null)
                    return element;
                container = previousElement.ParentCollection.Container;
                previousElement = container as ParagraphElement;
            }
            return null;
        }
        #endregion
    }
}
namespace External.Rendering.DocumentObjectModel {
    /// <summary>
    /// Represents a collection of sections within a document.
    /// </summary>
    internal sealed class Sections : DocumentObjectList<Section> {
        #region Constructors

        /// <summary>
        /// Sections belong to exactly one document; the owner is fixed at construction and exposed
        /// through ContainerCore.
        /// </summary>
        internal Sections(Document container) {
            Container = container;
        }

        #endregion

        #region Properties (public)

        public Document Container { get; }

        #endregion

        #region Properties (internal & private)

        private protected override DocumentObject ContainerCore {
            get { return Container; }
        }

        #endregion

        #region Methods (internal & private)

        /// <summary>
        /// Adding a section to this list sets its parent collection, which is how the section
        /// reaches its owning document.
        /// </summary>
        private protected override void AttachItem(Section item) {
            item.SetParentCollection(this);
        }

        /// <summary>
        /// Removing a section clears its parent collection so that it no longer reports this
        /// document as its owner.
        /// </summary>
        private protected override void DetachItem(Section item) {
            item.SetParentCollection(null);
        }

        #endregion
    }
}
namespace External.Rendering.DocumentObjectModel {
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents a collection of tab stops.
    /// </summary>
    internal sealed class TabStops : Collection<TabStop> {
        #region Fields

        /// <summary>
        /// Represents the precision of the tab stop position in points.
        /// </summary>
        public static readonly double TabStopPrecision = 1.5;

        #endregion

        /// <summary>
        /// Gets a value indicating whether this tab stop collection has exactly one tab stop of the decimal alignment.
        /// </summary>
        public bool HasSingleDecimal {
            // This is true only for a collection of exactly one tab stop; an empty collection, or
            // a decimal stop followed by others, gives false.
            get { return Count == 1 && this[0].Alignment == TabAlignment.Decimal; }
        }
    }
}
namespace External.Rendering.DocumentObjectModel {
    using System.Diagnostics;

    /// <summary>
    /// Represents a width expressed in points, in percent or as automatic.
    /// </summary>
    internal struct Width : IEquatable<Width> {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Width"/> structure.
        /// </summary>
        /// <param name="value">The numeric value of the width in the units passed in the <paramref name="unit"/> parameter.</param>
        /// <param name="unit">The units in which the value is expressed.</param>
        public Width(double value, WidthUnit unit) : this() {
            // Auto width always stores 0, whatever value is passed, so every Auto instance
            // compares equal to Width.Auto.
            if (unit == WidthUnit.Auto)
                value = 0d;
            else if (Double.IsNaN(value) || value < 0d)
                value = 0d;

            Value = value;
            Unit = unit;
        }
        #endregion

        #region Properties (public)

        /// <summary>
        /// Represents automatic width.
        /// </summary>
        public static readonly Width Auto = new Width(Double.NaN, WidthUnit.Auto);

        /// <summary>
        /// Gets the numeric value of the width in the instance of the <see cref="Width"/> structure in the units passed in the <see cref="WidthUnit"/> parameter. This property is read-only.
        /// </summary>
        public double Value { get; private set; }

        /// <summary>
        /// Gets the units in which the value is expressed in the <see cref="Width"/> structure. This property is read-only.
        /// </summary>
        public WidthUnit Unit { get; private set; }

        #endregion

        #region Methods (public)

        /// <summary>
        /// Indicates whether the current <see cref="Width"/> structure is equal to a structure passed in the <paramref name="other"/> parameter.
        /// </summary>
        /// <param name="other">The structure to compare with the current structure.</param>
        /// <returns><see langword="True"/> if the current structure and the structure in the <paramref name="other"/> parameter are the equal; otherwise <see langword="false"/>.</returns>
        public bool Equals(Width other) {
            // Because the constructor removes NaN, the == comparison on Value is reflexive and
            // Equals stays consistent with GetHashCode.
            return Value == other.Value && Unit == other.Unit;
        }

        /// <summary>
        /// Indicates whether the current <see cref="Width"/> structure is equal to a structure passed in the <paramref name="obj"/> parameter.
        /// </summary>
        /// <param name="obj">The structure to compare with the current structure.</param>
        /// <returns><see langword="True"/> if the current structure and the structure in the <paramref name="obj"/> parameter are the equal; otherwise <see langword="false"/>.</returns>
        public override bool Equals(object obj) {
            if (!(obj is Width))
                return false;

            return Equals((Width)obj);
        }

        /// <summary>
        /// Returns a hash code for the current <see cref="Width"/> structure.
        /// </summary>
        /// <returns>Returns a hash code for the current <see cref="Width"/> structure.</returns>
        public override int GetHashCode() {
            // A zero hash factor is not possible for either operand in practice, so both the value
            // and the unit affect the hash.
            return 17 * (31 + Value.GetHashCode()) * (31 + Unit.GetHashCode());
        }

        /// <summary>
        /// Returns a <see cref="String"/> representation of the current <see cref="Width"/> structure.
        /// </summary>
        /// <returns>Returns a <see cref="String"/> representation of the current <see cref="Width"/> structure.</returns>
        public override string ToString() {
            switch (Unit) {
                case WidthUnit.Auto:
                    return "Auto";
                case WidthUnit.Point:
                    // The invariant culture keeps the decimal separator a dot on every machine, so
                    // 12.5 points formats as "12.5 pt".
                    return String.Format(CultureInfo.InvariantCulture, "{0:G} pt", Value);
                case WidthUnit.Percent:
                    // The "P" format multiplies by 100, so a stored value of 0.5 shows as "50.00
                    // %"; percentages are therefore held as fractions.
                    return Value.ToString("P", CultureInfo.InvariantCulture);
                default:
                    // Only the three handled units can be formatted; any other WidthUnit value
                    // throws.
                    throw new NotSupportedException();
            }
        }
        #endregion
    }
}
namespace External.Rendering.DocumentObjectModel.TablesOld {
    /// <summary>
    /// Specifies borders for drawing cells in a table.
    /// </summary>
    internal class CellBorders : Borders {
        /// <summary>
        /// This list is returned by SupportedTypes and is what the base indexer's description
        /// refers to as the valid border types.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly BorderType[] supportedTypes =
        {
				BorderType.Left,
				BorderType.Top,
				BorderType.Right,
				BorderType.Bottom,
				BorderType.DiagonalDown,
				BorderType.DiagonalUp
			};
        public virtual Border DiagonalDown { get; set; }

        public virtual Border DiagonalUp { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override System.Collections.Generic.IEnumerable<BorderType> SupportedTypes
        {
            get { return CellBorders.supportedTypes; }
        }

        /// <summary>
        /// Gets or sets a border of the specified type for drawing cells.
        /// </summary>
        /// <param name="type">The type of the border in the cell to get or set. This parameter must be one of the supported values listed in <see cref="Borders.SupportedTypes"/> property.</param>
        /// <returns>The border of the specified type.</returns>
        /// <exception cref="ArgumentException"><paramref name="type"/> is a type that is not supported.</exception>
        public override Border this[BorderType type]
        {
            get
            {
                // The diagonal borders are stored here, so they are handled before the indexer
                // falls back to the base class for the four sides.
                switch (type)
                {
                    case BorderType.DiagonalUp:
                        return DiagonalUp;
                    case BorderType.DiagonalDown:
                        return DiagonalDown;
                }
                return base[type];
            }
            set
            {
                // The setter must handle the same cases as the getter, or a diagonal border that
                // is set would not be read back.
                switch (type)
                {
                    case BorderType.DiagonalUp:
                        DiagonalUp = value;
                        return;
                    case BorderType.DiagonalDown:
                        DiagonalDown = value;
                        return;
                }
                base[type] = value;
            }
        }
    }
}
namespace External.Rendering.DocumentObjectModel.TablesOld {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using GemBox.Drawing;

    /// <summary>
    /// This class holds the geometry and colors for an in-cell data bar, with positions relative to
    /// the cell width.
    /// </summary>
    internal class CellDataBar {
        /// <summary>
        /// Gets or sets the relative position of the axis in the data bar. A 0 to 1 range.
        /// </summary>
        public double RelativeAxisPosition { get; set; }

        /// <summary>
        /// Gets or sets the relative left X position of the data bar.
        /// </summary>
        public double RelativeBarX { get; set; }

        /// <summary>
        /// Gets or sets the relative width of the data bar.
        /// </summary>
        public double RelativeBarWidth { get; set; }

        /// <summary>
        /// Gets or sets the fill color of the data bar.
        /// </summary>
        public Color FillColor { get; set; }

        /// <summary>
        /// Gets or sets the border color of the data bar.
        /// </summary>
        public Color BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the axis color of the data bar.
        /// </summary>
        public Color AxisColor { get; set; }
    }
}
namespace External.Rendering.DocumentObjectModel.TablesOld {
}
namespace External.Rendering.DocumentObjectModel.TablesOld {
    /// <summary>
    /// Represents a collection of columns within a table.
    /// </summary>
    internal sealed class Columns : DocumentObjectList<Column> {
        #region Constructors

        /// <summary>
        /// A column list belongs to exactly one table, which is fixed at construction.
        /// </summary>
        internal Columns(Table container) {
            Container = container;
        }

        #endregion

        #region Properties (public)

        public bool IsVerticallyCentered { get; set; }

        public Table Container { get; }

        #endregion

        #region Properties (internal & private)

        private protected override DocumentObject ContainerCore {
            get { return Container; }
        }

        #endregion

        #region Methods (internal & private)

        /// <summary>
        /// Adding a column sets its parent collection, which links it to this table; removing it
        /// clears that link.
        /// </summary>
        private protected override void AttachItem(Column item) {
            item.SetParentCollection(this);
        }

        private protected override void DetachItem(Column item) {
            item.SetParentCollection(null);
        }
        #endregion
    }
}
namespace External.Rendering.DocumentObjectModel.TablesOld {
    using System.Diagnostics;

    /// <summary>
    /// Specifies borders for drawing tables.
    /// </summary>
    internal sealed class TableBorders : CellBorders {
        /// <summary>
        /// This list repeats the cell border types and adds the inner Horizontal and Vertical
        /// borders, which apply only to tables.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly BorderType[] supportedTypes =
        {
				BorderType.Left,
				BorderType.Top,
				BorderType.Right,
				BorderType.Bottom,
				BorderType.DiagonalDown,
				BorderType.DiagonalUp,
				BorderType.Horizontal,
				BorderType.Vertical,
			};

        /// <summary>
        /// Gets or sets a <see cref="Border"/> object that represents the border style for the horizontal border in a specified range of cells.
        /// </summary>
        public Border Horizontal { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="Border"/> object that represents the border style for the vertical border in a specified range of cells.
        /// </summary>
        public Border Vertical { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override System.Collections.Generic.IEnumerable<BorderType> SupportedTypes {
            get { return TableBorders.supportedTypes; }
        }

        /// <summary>
        /// Gets or sets a border of the specified type for drawing tables.
        /// </summary>
        /// <param name="type">The type of the border in the table to get or set. This parameter must be one of the supported values listed in <see cref="Borders.SupportedTypes"/> property.</param>
        /// <returns>The border of the specified type.</returns>
        /// <exception cref="ArgumentException"><paramref name="type"/> is a type that is not supported.</exception>
        public override Border this[BorderType type] {
            get {
                // Inner borders are resolved here first; the other types fall through to the base
                // indexer, which handles the diagonals and the outer sides.
                switch (type) {
                    case BorderType.Vertical:
                        return Vertical;
                    case BorderType.Horizontal:
                        return Horizontal;
                }
                return base[type];
            }
            set {
                switch (type) {
                    case BorderType.Vertical:
                        Vertical = value;
                        return;
                    case BorderType.Horizontal:
                        Horizontal = value;
                        return;
                }
                base[type] = value;
            }
        }
    }
}
