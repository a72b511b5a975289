using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Provides access to all <see cref="ExcelGroupShape"/> instances in the parent <see cref="ExcelWorksheet"/>.
	/// <para>Accessed through the <see cref="ExcelWorksheet.GroupShapes"/> property.</para>
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		/// <summary>
		/// The default of null for items is passed unchanged to the base class, which decides how
		/// an absent list is handled.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingOwner owner, IList<ExcelGroupShape> items = null)
			: base(owner, items)
		{ }

		/// <summary>
		/// Used when the collection is built over an existing collection given as source, whose
		/// role is decided by the base class. As with the other constructor, a null items list is
		/// simply forwarded to the base class.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingOwner owner, ExcelDrawingCollection<ExcelGroupShape> source, IList<ExcelGroupShape> items = null)
			: base(owner, source, items)
		{ }

		/// <summary>
		/// Adds a new default instance of <see cref="ExcelGroupShape"/> to the worksheet.
		/// Position and size are defined by their top left position, width and height, in a specified unit.
		/// </summary>
		/// <param name="left">The distance, in a specified unit, between the left edge of the worksheet and the left edge of the drawing object, as though the worksheet were in infinite screen real estate.</param>
		/// <param name="top">The distance, in a specified unit, between the top edge of the worksheet and the top edge of the drawing object, as though the worksheet were in infinite screen real estate.</param>
		/// <param name="width">Width of the new drawing object, in a specified unit.</param>
		/// <param name="height">Height of the new drawing object, in a specified unit.</param>
		/// <param name="unit">The length unit used to express <paramref name="left"/>, <paramref name="top"/>, <paramref name="width"/> and <paramref name="height"/> values.</param>
		/// <returns>Drawing object that was added to worksheet.</returns>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// The new group takes its owner from GetOwner(), so it belongs to the same drawing
			// owner as this collection. Placing and adding are then handed to the inherited Add
			// overload taking an item, so the rules for positions and sizes live in one place.
			return Add(new ExcelGroupShape(GetOwner()), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a new default instance of <see cref="ExcelGroupShape"/> to the worksheet.
		/// Position and size are defined by position defined by <paramref name="positionFrom"/> and size defined by <paramref name="width"/>, <paramref name="height"/> and <paramref name="unit"/>.
		/// </summary>
		/// <param name="positionFrom">Specifies the anchor cell (column and row) of the upper-left corner of the drawing object, as though the worksheet were an infinite resolution.</param>
		/// <param name="width">Width of the new drawing object, in a specified unit.</param>
		/// <param name="height">Height of the new drawing object, in a specified unit.</param>
		/// <param name="unit">The length unit used to express <paramref name="width"/> and <paramref name="height"/> values.</param>
		/// <returns>Drawing object that was added to worksheet.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// Only the size is given in unit here. The top-left corner comes from the anchor cell
			// rather than from a length.
			return Add(new ExcelGroupShape(GetOwner()), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a new default instance of <see cref="ExcelGroupShape"/> to the worksheet.
		/// Position and size are defined by position defined by <paramref name="positionFromCell"/> and size defined by <paramref name="width"/>, <paramref name="height"/> and <paramref name="unit"/>.
		/// </summary>
		/// <param name="positionFromCell">Cell reference in the A1-style format indicating the upper-left corner of the drawing object.</param>
		/// <param name="width">Width of the new drawing object, in a specified unit.</param>
		/// <param name="height">Height of the new drawing object, in a specified unit.</param>
		/// <param name="unit">The length unit used to express <paramref name="width"/> and <paramref name="height"/> values.</param>
		/// <returns>Drawing object that was added to worksheet.</returns>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The A1-style string is passed through as given and is not parsed or checked in this
			// class. Any bad reference is met by the inherited Add overload.
			return Add(new ExcelGroupShape(GetOwner()), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a new default instance of <see cref="ExcelGroupShape"/> to the worksheet.
		/// Position is defined by position defined by <paramref name="positionFrom"/> and <paramref name="positionTo"/>.
		/// </summary>
		/// <param name="positionFrom">Specifies the anchor cell (column and row) of the upper-left corner of the drawing object, as though the worksheet were an infinite resolution.</param>
		/// <param name="positionTo">Specifies the anchor cell (column and row) of the lower-right corner of the drawing object, as though the worksheet were an infinite resolution.</param>
		/// <returns>Drawing object that was added to worksheet.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// Both corners are cell anchors and no unit is taken, so the size follows from the
			// cells between them.
			return Add(new ExcelGroupShape(GetOwner()), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a new default instance of <see cref="ExcelGroupShape"/> to the worksheet.
		/// Position is defined by position defined by <paramref name="positionFromCell"/> and <paramref name="positionToCell"/>.
		/// </summary>
		/// <param name="positionFromCell">Cell reference in the A1-style format indicating the upper-left corner of the drawing object.</param>
		/// <param name="positionToCell">Cell reference in the A1-style format indicating the lower-right corner of the drawing object.</param>
		/// <returns>Drawing object that was added to worksheet.</returns>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// Like the AnchorCell pair above, but both corners arrive as A1-style strings that are
			// passed on unparsed.
			return Add(new ExcelGroupShape(GetOwner()), positionFromCell, positionToCell);
		}
	}
}
