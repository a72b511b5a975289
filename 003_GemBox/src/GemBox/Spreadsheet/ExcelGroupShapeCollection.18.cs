namespace GemBox.Spreadsheet
{
    using System.Collections.Generic;
    #region ExcelGroupShapeCollection

    /// <summary>
    /// Represents a collection of group shapes.
    /// </summary>
    public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
    {
        #region Constructor

        /// <summary>
        /// The items list is optional; when it is null, the base constructor decides what the
        /// collection starts with.
        /// </summary>
        internal ExcelGroupShapeCollection(DrawingOwner owner, IList<ExcelGroupShape> items = null)
            : base(owner, items)
        {
        }

        /// <summary>
        /// This overload also passes a source collection to the base constructor, which is used to
        /// build a collection based on an existing one under a different owner.
        /// </summary>
        internal ExcelGroupShapeCollection(DrawingOwner owner, ExcelDrawingCollection<ExcelGroupShape> source, 
                                           IList<ExcelGroupShape> items = null)
            : base(owner, source, items)
        {
        }

        #endregion

        #region Add

        /// <summary>
        /// Adds a new <see cref="ExcelGroupShape" /> instance to this <see cref="ExcelGroupShapeCollection" />.
        /// </summary>
        /// <param name="left">The upper left cell to refer to, the distance from that cell's left edge to object's upper left corner.</param>
        /// <param name="top">The upper left cell to refer to, the distance from that cell's top edge to object's upper left corner.</param>
        /// <param name="width">The object's width.</param>
        /// <param name="height">The object's height.</param>
        /// <param name="unit">The measurement unit of this parameter.</param>
        /// <returns>A new <see cref="ExcelGroupShape" /> instance added to this <see cref="ExcelGroupShapeCollection" />.</returns>
        public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
        {
            // Each overload builds a fresh group from GetOwner() so the new shape belongs to the
            // same owner as this collection; placement and insertion are left to the inherited Add
            // that takes the ready-made shape.
            return Add(new ExcelGroupShape(GetOwner()), left, top, width, height, unit);
        }

        /// <summary>
        /// Adds a new <see cref="ExcelGroupShape" /> instance to this <see cref="ExcelGroupShapeCollection" />.
        /// </summary>
        /// <param name="positionFrom">The drawing object position.</param>
        /// <param name="width">The object's width.</param>
        /// <param name="height">The object's height.</param>
        /// <param name="unit">The measurement unit of this parameter.</param>
        /// <returns>A new <see cref="ExcelGroupShape" /> instance added to this <see cref="ExcelGroupShapeCollection" />.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="positionFrom" /> is <see langword="null" />.</exception>
        public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
        {
            // The null check on positionFrom is documented as the caller's contract; this overload
            // passes the anchor straight to the base Add without checking it here.
            return Add(new ExcelGroupShape(GetOwner()), positionFrom, width, height, unit);
        }

        /// <summary>
        /// Adds a new <see cref="ExcelGroupShape" /> instance to this <see cref="ExcelGroupShapeCollection" />.
        /// </summary>
        /// <param name="positionFromCell">Cell reference in <c>"Sheet1!A1"</c>, <c>"Sheet1"</c> <c>"$C$6"</c> or <c>"C6"</c> format.</param>
        /// <param name="width">The object's width.</param>
        /// <param name="height">The object's height.</param>
        /// <param name="unit">The measurement unit of this parameter.</param>
        /// <returns>A new <see cref="ExcelGroupShape" /> instance added to this <see cref="ExcelGroupShapeCollection" />.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="positionFromCell" /> is <see langword="null" />.</exception>
        public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
        {
            // The cell reference string is handed over unparsed, so the formats listed above are
            // interpreted by the base Add rather than here.
            return Add(new ExcelGroupShape(GetOwner()), positionFromCell, width, height, unit);
        }

        /// <summary>
        /// Adds a new <see cref="ExcelGroupShape" /> instance to this <see cref="ExcelGroupShapeCollection" />.
        /// </summary>
        /// <param name="positionFrom">The drawing object position.</param>
        /// <param name="positionTo">The drawing reference position that determines the object's end position (bottom right corner).</param>
        /// <returns>A new <see cref="ExcelGroupShape" /> instance added to this <see cref="ExcelGroupShapeCollection" />.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="positionFrom" /> or <paramref name="positionTo"/> is <see langword="null" />.</exception>
        public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
        {
            // Here the size comes from the two anchors instead of an explicit width and height, so
            // no LengthUnit is needed.
            return Add(new ExcelGroupShape(GetOwner()), positionFrom, positionTo);
        }

        /// <summary>
        /// Adds a new <see cref="ExcelGroupShape" /> instance to this <see cref="ExcelGroupShapeCollection" />.
        /// </summary>
        /// <param name="positionFromCell">Cell reference in <c>"Sheet1!A1"</c>, <c>"Sheet1"</c> <c>"$C$6"</c> or <c>"C6"</c> format.</param>
        /// <param name="positionToCell">Cell reference in <c>"Sheet1!A1"</c>, <c>"Sheet1"</c> <c>"$C$6"</c> or <c>"C6"</c> format.</param>
        /// <returns>A new <see cref="ExcelGroupShape" /> instance added to this <see cref="ExcelGroupShapeCollection" />.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="positionFromCell" /> or <paramref name="positionToCell"/> is <see langword="null" />.</exception>
        public ExcelGroupShape Add(string positionFromCell, string positionToCell)
        {
            // This is the string form of the two-anchor overload: both references go through
            // unparsed, and the group spans from the first cell to the second.
            return Add(new ExcelGroupShape(GetOwner()), positionFromCell, positionToCell);
        }

        #endregion
    }

    #endregion
}
