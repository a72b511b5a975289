using System.Collections.Generic;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a collection of <see cref="ExcelShape"/> instances.
	/// </summary>
	public class ExcelShapeCollection : ExcelDrawingCollection<ExcelShape>
	{
		/// <summary>
		/// Creates a collection bound to the given sheet. When drawings is supplied, the collection
		/// is built over that list rather than an empty one.
		/// </summary>
		internal ExcelShapeCollection(DrawingOwner sheet, IList<ExcelShape> drawings = null)
			: base(sheet, drawings)
		{
		}

		/// <summary>
		/// Creates a collection for the given sheet from an existing collection. The original and
		/// optional drawings list are passed unchanged to the base constructor.
		/// </summary>
		internal ExcelShapeCollection(DrawingOwner sheet, ExcelDrawingCollection<ExcelShape> original, IList<ExcelShape> drawings = null)
			: base(sheet, original, drawings)
		{
		}

		/// <summary>
		/// Adds a shape of specified type to the collection.
		/// </summary>
		/// <param name="shapeType">A constant indicating the type of the shape to be added.</param>
		/// <param name="left">
		/// The distance in the specified unit from the left of the spreadsheet to the left of the shape.
		/// </param>
		/// <param name="top">
		/// The distance in the specified unit from the top of the spreadsheet to the top of the shape.
		/// </param>
		/// <param name="width">The width of the shape in the specified unit.</param>
		/// <param name="height">The height of the shape in the specified unit.</param>
		/// <param name="unit">A constant indicating the length unit in which the size of the shape is specified.</param>
		/// <returns>
		/// A <see cref="ExcelShape" /> instance that represents the shape that was added.
		/// </returns>
		public ExcelShape Add(ShapeType shapeType, double left, double top, double width, double height, LengthUnit unit)
		{
			// Every call creates a new ExcelShape of the requested type, so repeated calls add
			// separate shapes. Placement uses left, top, width and height, all in the given unit.
			return Add(new ExcelShape(shapeType), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a shape of specified type to the collection.
		/// </summary>
		/// <param name="shapeType">A constant indicating the type of the shape to be added.</param>
		/// <param name="positionFrom">The start position of the shape.</param>
		/// <param name="width">The width of the shape in the specified unit.</param>
		/// <param name="height">The height of the shape in the specified unit.</param>
		/// <param name="unit">A constant indicating the length unit in which the size of the shape is specified.</param>
		/// <returns>
		/// A <see cref="ExcelShape" /> instance that represents the shape that was added.
		/// </returns>
		public ExcelShape Add(ShapeType shapeType, AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// The anchor cell fixes the top-left corner. Width and height, in the given unit, set
			// the size from that corner.
			return Add(new ExcelShape(shapeType), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a shape of specified type to the collection.
		/// </summary>
		/// <param name="shapeType">A constant indicating the type of the shape to be added.</param>
		/// <param name="positionFromCell">
		/// The reference to the cell from which the shape will be positioned. This is an A1-style zero-based cell reference.
		/// </param>
		/// <param name="width">The width of the shape in the specified unit.</param>
		/// <param name="height">The height of the shape in the specified unit.</param>
		/// <param name="unit">A constant indicating the length unit in which the size of the shape is specified.</param>
		/// <returns>
		/// A <see cref="ExcelShape" /> instance that represents the shape that was added.
		/// </returns>
		public ExcelShape Add(ShapeType shapeType, string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The A1-style reference is zero-based. The string is passed unchanged to the shared
			// Add overload.
			return Add(new ExcelShape(shapeType), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a shape of specified type to the collection.
		/// </summary>
		/// <param name="shapeType">A constant indicating the type of the shape to be added.</param>
		/// <param name="positionFrom">The start position of the shape.</param>
		/// <param name="positionTo">The end position of the shape.</param>
		/// <returns>
		/// A <see cref="ExcelShape" /> instance that represents the shape that was added.
		/// </returns>
		public ExcelShape Add(ShapeType shapeType, AnchorCell positionFrom, AnchorCell positionTo)
		{
			// The two anchor cells set both corners, so the shape's size follows the cells rather
			// than a length unit.
			return Add(new ExcelShape(shapeType), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a shape of specified type to the collection.
		/// </summary>
		/// <param name="shapeType">A constant indicating the type of the shape to be added.</param>
		/// <param name="positionFromCell">
		/// The reference to the cell from which the shape will be positioned. This is an A1-style zero-based cell reference.
		/// </param>
		/// <param name="positionToCell">
		/// The reference to the cell at which the shape will be positioned. This is an A1-style zero-based cell reference.
		/// </param>
		/// <returns>
		/// A <see cref="ExcelShape" /> instance that represents the shape that was added.
		/// </returns>
		public ExcelShape Add(ShapeType shapeType, string positionFromCell, string positionToCell)
		{
			// Both A1-style references are passed unchanged to the shared overload, which resolves
			// them to the start and end positions.
			return Add(new ExcelShape(shapeType), positionFromCell, positionToCell);
		}
	}
}
