using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a collection of group shapes.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		#region Constructors

		/// <summary>
		/// This constructor passes the optional list to the base collection without changing it,
		/// and the list may be left null.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingContainer container, IList<ExcelGroupShape> list = null)
			: base(container, list)
		{
		}

		/// <summary>
		/// This constructor also passes an owner collection to the base class as given.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingContainer container, ExcelDrawingCollection<ExcelGroupShape> owner, IList<ExcelGroupShape> list = null)
			: base(container, owner, list)
		{
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Creates a new group shape and adds it to the worksheet.
		/// </summary>
		/// <param name="left">The position of the left edge of the new drawing, relative to the left edge of cell 'A1'.</param>
		/// <param name="top">The position of the top edge of the new drawing, relative to the top edge of cell 'A1'.</param>
		/// <param name="width">The width of the new drawing.</param>
		/// <param name="height">The height of the new drawing.</param>
		/// <param name="unit">The unit used for all size/position parameters.</param>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Each overload builds the new group with this collection's container, so the group
			// belongs to the sheet the collection is on. The work is then handed to the base Add
			// overload that has the same position arguments.
			return this.Add(new ExcelGroupShape(GetContainer()), left, top, width, height, unit);
		}

		/// <summary>
		/// Creates a new group shape and adds it to the worksheet.
		/// </summary>
		/// <param name="positionFrom">The position of the cell located in the top-left corner of the new drawing.</param>
		/// <param name="width">The width of the new drawing.</param>
		/// <param name="height">The height of the new drawing.</param>
		/// <param name="unit">The unit used for size parameters.</param>
		/// <remarks>
		/// The size of the drawing is anchored to the size of the cell referenced through <paramref name="positionFrom"/> — for example, if you change the width of the referenced cell, the drawing associated with that cell will also be resized.
		/// </remarks>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// Only the top-left corner is tied to a cell here. The width and height are fixed
			// values in the given unit, so resizing other cells doesn't change the group's size.
			return this.Add(new ExcelGroupShape(GetContainer()), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Creates a new group shape and adds it to the worksheet.
		/// </summary>
		/// <param name="positionFromCell">The reference to the cell located in the top-left corner of the new drawing.</param>
		/// <param name="width">The width of the new drawing.</param>
		/// <param name="height">The height of the new drawing.</param>
		/// <param name="unit">The unit used for size parameters.</param>
		/// <remarks>
		/// The size of the drawing is anchored to the size of the cell referenced through <paramref name="positionFromCell"/> — for example, if you change the width of the referenced cell, the drawing associated with that cell will also be resized.
		/// </remarks>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// This is the same as the AnchorCell overload, except the corner is given as a cell
			// reference string. The base Add is left to handle that string, so nothing is parsed
			// or checked here.
			return this.Add(new ExcelGroupShape(GetContainer()), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Creates a new group shape and adds it to the worksheet.
		/// </summary>
		/// <param name="positionFrom">The position of the cell located in the top-left corner of the new drawing.</param>
		/// <param name="positionTo">The position of the cell located in the bottom-right corner of the new drawing.</param>
		/// <remarks>
		/// The size of the drawing is anchored to the size of cell/cells referenced through <paramref name="positionFrom"/> and <paramref name="positionTo"/> — for example, if you change the width of any of the two referenced cells, the drawing associated with that cell will also be resized.
		/// </remarks>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// Both corners are tied to cells, so the size comes from the two anchors and there is
			// no width, height or unit. Resizing either cell resizes the group.
			return this.Add(new ExcelGroupShape(GetContainer()), positionFrom, positionTo);
		}

		/// <summary>
		/// Creates a new group shape and adds it to the worksheet.
		/// </summary>
		/// <param name="positionFromCell">The reference to the cell located in the top-left corner of the new drawing.</param>
		/// <param name="positionToCell">The reference to the cell located in the bottom-right corner of the new drawing.</param>
		/// <remarks>
		/// The size of the drawing is anchored to the size of cell/cells referenced through <paramref name="positionFromCell"/> and <paramref name="positionToCell"/> — for example, if you change the width of any of the two referenced cells, the drawing associated with that cell will also be resized.
		/// </remarks>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// This is the string form of the two-cell overload. Both references are passed to the
			// base Add as given.
			return this.Add(new ExcelGroupShape(GetContainer()), positionFromCell, positionToCell);
		}

		#endregion
	}
}
