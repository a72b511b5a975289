using System.Linq;
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Represents a collection of <see cref="ExcelGroupShape">ExcelGroupShape</see> instances, which specify group shapes.
    /// </summary>
    public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
    {
        /// <summary>
        /// The owner list is optional; when given, it is passed unchanged to the base collection,
        /// which decides how the list backs or receives the added items.
        /// </summary>
        internal ExcelGroupShapeCollection(DrawingContext initData, IList<ExcelGroupShape> owner = null) : base(initData, owner)
        {
        }

        /// <summary>
        /// This overload also hands the other collection to the base constructor, so building a
        /// collection from existing group shapes goes through the same base path as an empty one.
        /// </summary>
        internal ExcelGroupShapeCollection(
            DrawingContext initData,
            ExcelDrawingCollection<ExcelGroupShape> otherCollection,
            IList<ExcelGroupShape> owner = null) : base(initData, otherCollection, owner)
        {
        }

        /// <summary>
        /// Adds a group shape from the specified left, top, width, and height.
        /// </summary>
        /// <param name="left">The distance from the left edge of column A, in the specified length units.</param>
        /// <param name="top">The distance from the top edge of row 1, in the specified length units.</param>
        /// <param name="width">The width of the group shape rectangle, in the specified length units.</param>
        /// <param name="height">The height of the group shape rectangle, in the specified length units.</param>
        /// <param name="unit">The length units that are used to express the left, top, width, and height.</param>
        /// <returns>The group shape that is added to the worksheet.</returns>
        public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
        {
            // Each overload only creates a new ExcelGroupShape bound to this collection's InitData
            // and forwards it, so adding to the collection and placing the shape go through one
            // inherited Add per placement style; positioning rules live there, not here.
            return Add(new ExcelGroupShape(InitData), left, top, width, height, unit);
        }

        /// <summary>
        /// Adds a group shape with the upper-left corner set to the specified anchor cell with offsets
        /// and a width, and a height.
        /// </summary>
        /// <param name="positionFrom">The upper-left corner of the group shape.</param>
        /// <param name="width">The width of the group shape, in the specified length units.</param>
        /// <param name="height">The height of the group shape, in the specified length units.</param>
        /// <param name="unit">The length units that are used to express the width and height.</param>
        /// <returns>The group shape that is added to the worksheet.</returns>
        public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
        {
            // Only the upper-left corner comes from the anchor cell; the width and height are in
            // the given units, so the lower-right corner follows from the size, not from a cell.
            return Add(new ExcelGroupShape(InitData), positionFrom, width, height, unit);
        }

        /// <summary>
        /// Adds a group shape with the upper-left corner set to the specified reference to the cell in
        /// either A1 or R1C1 reference style.
        /// </summary>
        /// <param name="positionFromCell">
        /// The reference to the upper-left corner of the group shape in either A1 or R1C1 reference style.
        /// </param>
        /// <param name="width">The width of the group shape, in the specified length units.</param>
        /// <param name="height">The height of the group shape, in the specified length units.</param>
        /// <param name="unit">The length units that are used to express the width and height.</param>
        /// <returns>The group shape that is added to the worksheet.</returns>
        public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
        {
            // The cell reference string is forwarded unparsed; A1 versus R1C1 style is resolved by
            // the inherited Add, so a bad reference fails there.
            return Add(new ExcelGroupShape(InitData), positionFromCell, width, height, unit);
        }

        /// <summary>
        /// Adds a group shape with the upper-left and lower-right corners set to the specified cells
        /// with offsets.
        /// </summary>
        /// <param name="positionFrom">The upper-left corner of the group shape.</param>
        /// <param name="positionTo">The lower-right corner of the group shape.</param>
        /// <returns>The group shape that is added to the worksheet.</returns>
        public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
        {
            // Both corners come from anchor cells, so no size or unit is taken; the extent follows
            // from the two anchors and their offsets.
            return Add(new ExcelGroupShape(InitData), positionFrom, positionTo);
        }

        /// <summary>
        /// Adds a group shape with the upper-left and lower-right corners set to the specified references
        /// to the cells in either A1 or R1C1 reference style.
        /// </summary>
        /// <param name="positionFromCell">
        /// The reference to the upper-left corner of the group shape in either A1 or R1C1 reference style.
        /// </param>
        /// <param name="positionToCell">
        /// The reference to the lower-right corner of the group shape in either A1 or R1C1 reference style.
        /// </param>
        /// <returns>The group shape that is added to the worksheet.</returns>
        public ExcelGroupShape Add(string positionFromCell, string positionToCell)
        {
            // Both reference strings are forwarded unparsed to the inherited Add, which resolves
            // them to the two corner cells.
            return Add(new ExcelGroupShape(InitData), positionFromCell, positionToCell);
        }
    }
}
