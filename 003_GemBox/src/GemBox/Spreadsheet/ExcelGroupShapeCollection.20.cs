using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Represents Excel's collection of group shapes in a worksheet.
    /// </summary>
    public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
    {
        #region ExcelGroupShapeCollection(ExcelWorksheet owner, IList<ExcelGroupShape> newList = null)

        /// <summary>
        /// The optional list is passed straight to the base constructor, so any storage handling
        /// for a null list happens there.
        /// </summary>
        internal ExcelGroupShapeCollection(ExcelWorksheet owner, IList<ExcelGroupShape> newList = null)
            : base(owner, newList)
        {
        }

        #endregion

        #region ExcelGroupShapeCollection(ExcelWorksheet newOwner, ExcelDrawingCollection<ExcelGroupShape> oldCollection, IList<ExcelGroupShape> newList = null)

        /// <summary>
        /// This is used when a collection moves to another worksheet. The old collection is handed
        /// to the base so that it can carry over state for the new owner.
        /// </summary>
        internal ExcelGroupShapeCollection(ExcelWorksheet newOwner, ExcelDrawingCollection<ExcelGroupShape> oldCollection, IList<ExcelGroupShape> newList = null)
            : base(newOwner, oldCollection, newList)
        {
        }

        #endregion

        #region Add (ExcelGroupShape)

        /// <summary>
        /// Creates a new group shape by absolutely specifying the upper-left corner and size of the rectangle where the group shape will be drawn.
        /// </summary>
        /// <param name="left">The upper-left corner x-coordinate of the rectangle where the group shape will be drawn.</param>
        /// <param name="top">The upper-left corner y-coordinate of the rectangle where the group shape will be drawn.</param>
        /// <param name="width">The width of the rectangle where the group shape will be drawn.</param>
        /// <param name="height">The height of the rectangle where the group shape will be drawn.</param>
        /// <param name="unit">The length unit of the group shape's coordinates and size.</param>
        /// <returns>The newly created <see cref="ExcelGroupShape"/> instance.</returns>
        public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
        {
            // Each public overload builds a fresh shape on this worksheet's drawing workspace and
            // passes it to an inherited Add overload. That overload places the shape and adds it
            // to the collection, so the caller receives an instance that is already a member.
            return Add(new ExcelGroupShape(GetDrawingWorkspace()), left, top, width, height, unit);
        }

        /// <summary>
        /// Creates a new group shape by specifying the upper-left corner and size of the rectangle where the group shape will be drawn.
        /// </summary>
        /// <param name="positionFrom">The upper-left corner cell of the rectangle where the group shape will be drawn.</param>
        /// <param name="width">The width of the rectangle where the group shape will be drawn.</param>
        /// <param name="height">The height of the rectangle where the group shape will be drawn.</param>
        /// <param name="unit">The length unit of the group shape's size.</param>
        /// <returns>The newly created <see cref="ExcelGroupShape"/> instance.</returns>
        public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
        {
            // The anchor cell fixes only the upper-left corner. Width and height are read in the
            // given unit, so the lower-right corner follows from the size and not from a second
            // cell.
            return Add(new ExcelGroupShape(GetDrawingWorkspace()), positionFrom, width, height, unit);
        }

        /// <summary>
        /// Creates a new group shape by specifying the upper-left corner and size of the rectangle where the group shape will be drawn.
        /// </summary>
        /// <param name="positionFromCell">The upper-left corner cell of the rectangle where the group shape will be drawn.</param>
        /// <param name="width">The width of the rectangle where the group shape will be drawn.</param>
        /// <param name="height">The height of the rectangle where the group shape will be drawn.</param>
        /// <param name="unit">The length unit of the group shape's size.</param>
        /// <returns>The newly created <see cref="ExcelGroupShape"/> instance.</returns>
        public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
        {
            // This is the same as the AnchorCell overload, except that the corner cell is given by
            // name. Parsing and validation of the name happen in the inherited Add, so a bad name
            // fails there, after the shape object has already been built.
            return Add(new ExcelGroupShape(GetDrawingWorkspace()), positionFromCell, width, height, unit);
        }

        /// <summary>
        /// Creates a new group shape by anchoring its upper-left and lower-right corners to cells.
        /// </summary>
        /// <param name="positionFrom">The upper-left corner cell of the rectangle where the group shape will be drawn.</param>
        /// <param name="positionTo">The lower-right corner cell of the rectangle where the group shape will be drawn.</param>
        /// <returns>The newly created <see cref="ExcelGroupShape"/> instance.</returns>
        public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
        {
            // Both corners are tied to cells and no size or unit is taken here. The drawn size is
            // fixed only by where the two anchors fall.
            return Add(new ExcelGroupShape(GetDrawingWorkspace()), positionFrom, positionTo);
        }

        /// <summary>
        /// Creates a new group shape by anchoring its upper-left and lower-right corners to cells.
        /// </summary>
        /// <param name="positionFromCell">The upper-left corner cell of the rectangle where the group shape will be drawn.</param>
        /// <param name="positionToCell">The lower-right corner cell of the rectangle where the group shape will be drawn.</param>
        /// <returns>The newly created <see cref="ExcelGroupShape"/> instance.</returns>
        public ExcelGroupShape Add(string positionFromCell, string positionToCell)
        {
            // This works like the two-AnchorCell overload, with both corners given as cell names
            // that the inherited Add resolves.
            return Add(new ExcelGroupShape(GetDrawingWorkspace()), positionFromCell, positionToCell);
        }

        #endregion
    }
}
