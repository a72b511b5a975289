using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Represents a collection of <see cref="ExcelGroupShape"/> instances in worksheet.
    /// </summary>
    public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
    {
        /// <summary>
        /// Internal so that only the owning drawing container creates the collection; a null source
        /// leaves the list contents to the base collection.
        /// </summary>
        internal ExcelGroupShapeCollection(DrawingOwner owner, IList<ExcelGroupShape> source = null) : base(owner, source) { }

        /// <summary>
        /// The extra collection argument is passed straight to the base constructor together with
        /// the owner and source.
        /// </summary>
        internal ExcelGroupShapeCollection(DrawingOwner owner, ExcelDrawingCollection<ExcelGroupShape> dc, IList<ExcelGroupShape> source = null) : base(owner, dc, source) { }

        /// <summary>
        /// Adds group shape in worksheet.
        /// </summary>
        /// <param name="left">The offset from left side of worksheet.</param>
        /// <param name="top">The offset from top side of worksheet.</param>
        /// <param name="width">The width of group shape.</param>
        /// <param name="height">The height of group shape.</param>
        /// <param name="unit">The unit of all measurements.</param>
        /// <returns>Added group shape.</returns>
        public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
        {
            // Each overload builds a fresh group shape bound to this collection's worksheet before
            // handing it to the shared base Add, so callers never supply or reuse a shape
            // instance.
            return Add(new ExcelGroupShape(this.Worksheet), left, top, width, height, unit);
        }

        /// <summary>
        /// Adds group shape in worksheet.
        /// </summary>
        /// <param name="positionFrom">The position of top left corner of the group shape.</param>
        /// <param name="width">The width of group shape.</param>
        /// <param name="height">The height of group shape.</param>
        /// <param name="unit">The unit of width and height.</param>
        /// <returns>Added group shape.</returns>
        public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
        {
            // Only the top left corner is tied to a cell here; width and height are measured in
            // the given unit from that anchor.
            return Add(new ExcelGroupShape(this.Worksheet), positionFrom, width, height, unit);
        }

        /// <summary>
        /// Adds group shape in worksheet.
        /// </summary>
        /// <param name="positionFromCell">The position of top left corner of the group shape.</param>
        /// <param name="width">The width of group shape.</param>
        /// <param name="height">The height of group shape.</param>
        /// <param name="unit">The unit of width and height.</param>
        /// <returns>Added group shape.</returns>
        public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
        {
            // The cell is given by its name, and its parsing is left to the base Add.
            return Add(new ExcelGroupShape(this.Worksheet), positionFromCell, width, height, unit);
        }

        /// <summary>
        /// Adds group shape in worksheet.
        /// </summary>
        /// <param name="positionFrom">The position of top left corner of the group shape.</param>
        /// <param name="positionTo">The position of bottom right corner of the group shape.</param>
        /// <returns>Added group shape.</returns>
        public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
        {
            // Both corners are cell anchors, so no unit is needed and the size follows from the
            // two positions.
            return Add(new ExcelGroupShape(this.Worksheet), positionFrom, positionTo);
        }

        /// <summary>
        /// Adds group shape in worksheet.
        /// </summary>
        /// <param name="positionFromCell">The position of top left corner of the group shape.</param>
        /// <param name="positionToCell">The position of bottom right corner of the group shape.</param>
        /// <returns>Added group shape.</returns>
        public ExcelGroupShape Add(string positionFromCell, string positionToCell)
        {
            // String form of the two-corner overload; both cell names go to the base Add
            // unchanged.
            return Add(new ExcelGroupShape(this.Worksheet), positionFromCell, positionToCell);
        }
    }
}
