using System.Collections.Generic;

namespace GemBox.Spreadsheet {
    /// <summary>
    /// Represents a collection of <see cref="ExcelGroupShape">ExcelGroupShapes</see>.
    /// </summary>
    public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape> {
        #region Constructors

        /// <summary>
        /// Wraps an optional existing item list for the given owner; with no list the collection
        /// starts empty.
        /// </summary>
        internal ExcelGroupShapeCollection(DrawingOwner worksheet, IList<ExcelGroupShape> items = null)
            : base(worksheet, items) { }

        /// <summary>
        /// Takes an origin collection as well as the owner, passing both to the base so it can
        /// build on that collection's items.
        /// </summary>
        internal ExcelGroupShapeCollection(DrawingOwner worksheet, ExcelDrawingCollection<ExcelGroupShape> origin, IList<ExcelGroupShape> items = null)
            : base(worksheet, origin, items) { }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a new group shape to the collection by specifying top-left boundary.
        /// </summary>
        /// <param name="left">The left boundary of the group shape.</param>
        /// <param name="top">The top boundary of the group shape.</param>
        /// <param name="width">The width of the group shape.</param>
        /// <param name="height">The height of the group shape.</param>
        /// <param name="unit">The unit of measurement for <paramref name="left"/>, <paramref name="top"/>, <paramref name="width"/> and <paramref name="height"/>.</param>
        /// <returns>Newly added <see cref="ExcelGroupShape"/> object.</returns>
        public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit) {
            // Every overload creates a fresh group shape bound to this collection's worksheet and
            // hands it to the shared base Add, so placement and registration logic stays in one
            // place.
            return Add(new ExcelGroupShape(GetWorksheet()), left, top, width, height, unit);
        }

        /// <summary>
        /// Adds a new group shape to the collection by specifying top-left cell and size.
        /// </summary>
        /// <param name="positionFrom">The anchor cell object that specifies the top-left position of the group shape.</param>
        /// <param name="width">The width of the group shape.</param>
        /// <param name="height">The height of the group shape.</param>
        /// <param name="unit">The unit of measurement for <paramref name="width"/> and <paramref name="height"/>.</param>
        /// <returns>Newly added <see cref="ExcelGroupShape"/> object.</returns>
        public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit) {
            // Only width and height are converted with the unit; the top-left position comes from
            // the anchor cell.
            return Add(new ExcelGroupShape(GetWorksheet()), positionFrom, width, height, unit);
        }

        /// <summary>
        /// Adds a new group shape to the collection by specifying top-left cell and size.
        /// </summary>
        /// <param name="positionFromCell">The anchor cell name that specifies the top-left position of the group shape, e.g. "A1".</param>
        /// <param name="width">The width of the group shape.</param>
        /// <param name="height">The height of the group shape.</param>
        /// <param name="unit">The unit of measurement for <paramref name="width"/> and <paramref name="height"/>.</param>
        /// <returns>Newly added <see cref="ExcelGroupShape"/> object.</returns>
        public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit) {
            // The cell name is passed through unparsed, so the base Add decides how a name such as
            // "A1" is read.
            return Add(new ExcelGroupShape(GetWorksheet()), positionFromCell, width, height, unit);
        }

        /// <summary>
        /// Adds a new group shape to the collection by specifying top-left and bottom-right cells.
        /// </summary>
        /// <param name="positionFrom">The anchor cell object that specifies the top-left position of the group shape.</param>
        /// <param name="positionTo">The anchor cell object that specifies the bottom-right position of the group shape.</param>
        /// <returns>Newly added <see cref="ExcelGroupShape"/> object.</returns>
        public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo) {
            // Both corners come from anchor cells, so the size follows the cells rather than a
            // measured length and no unit is taken.
            return Add(new ExcelGroupShape(GetWorksheet()), positionFrom, positionTo);
        }

        /// <summary>
        /// Adds a new group shape to the collection by specifying top-left and bottom-right cells.
        /// </summary>
        /// <param name="positionFromCell">The anchor cell name that specifies the top-left position of the group shape, e.g. "A1".</param>
        /// <param name="positionToCell">The anchor cell name that specifies the bottom-right position of the group shape, e.g. "A1".</param>
        /// <returns>Newly added <see cref="ExcelGroupShape"/> object.</returns>
        public ExcelGroupShape Add(string positionFromCell, string positionToCell) {
            // Same as the anchor-cell overload, but both corners are given as cell names.
            return Add(new ExcelGroupShape(GetWorksheet()), positionFromCell, positionToCell);
        }

        #endregion
    }
}
