namespace GemBox.Spreadsheet
{
	using System.Collections.Generic;

	/// <summary>
	/// Represents a collection of group shapes.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		#region Constructor

		/// <summary>
		/// The storage list may be null; what the base constructor does with a null list is not
		/// shown here, so callers should not rely on a particular default.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingOwner sheet, IList<ExcelGroupShape> storageList = null)
			: base(sheet, storageList)
		{
		}

		/// <summary>
		/// Builds this collection from an existing drawing collection for the given owner,
		/// optionally over a separate storage list.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingOwner sheet, ExcelDrawingCollection<ExcelGroupShape> collection, IList<ExcelGroupShape> storageList = null)
			: base(sheet, collection, storageList)
		{
		}

		#endregion

		#region Add

		/// <summary>
		/// Adds a new group shape at the specified position within the worksheet.
		/// </summary>
		/// <param name="left">The left position of the group shape within the worksheet.</param>
		/// <param name="top">The top position of the group shape within the worksheet.</param>
		/// <param name="width">The width of the group shape.</param>
		/// <param name="height">The height of the group shape.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>The <see cref="ExcelGroupShape"/> instance.</returns>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Every overload creates the group shape for this.Worksheet, not for the owner passed
			// to the constructor, so the shape's worksheet follows the collection's Worksheet
			// property.
			return this.Add(new ExcelGroupShape(this.Worksheet), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape to the specified position within the worksheet. The position will be resized inside of it.
		/// </summary>
		/// <param name="positionFrom">The position inside of which the group shape will be added.</param>
		/// <param name="width">The width of the group shape.</param>
		/// <param name="height">The height of the group shape.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>The <see cref="ExcelGroupShape"/> instance.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// The anchor cell fixes only the top-left corner; width and height in the given unit
			// set the extent.
			return this.Add(new ExcelGroupShape(this.Worksheet), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape to the specified position within the worksheet. The position will be resized inside of it.
		/// </summary>
		/// <param name="positionFromCell">The position inside of which the group shape will be added.</param>
		/// <param name="width">The width of the group shape.</param>
		/// <param name="height">The height of the group shape.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>The <see cref="ExcelGroupShape"/> instance.</returns>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The cell name is passed on unparsed, so how an invalid or empty name is handled
			// depends on the base Add.
			return this.Add(new ExcelGroupShape(this.Worksheet), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape that starts at the left and has top positions.
		/// </summary>
		/// <param name="positionFrom">The left and top position of the group shape.</param>
		/// <param name="positionTo">The right and bottom position of the group shape.</param>
		/// <returns>The <see cref="ExcelGroupShape"/> instance.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			return this.Add(new ExcelGroupShape(this.Worksheet), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a new group shape that starts at the left and has top positions.
		/// </summary>
		/// <param name="positionFromCell">The left and top position of the group shape.</param>
		/// <param name="positionToCell">The right and bottom position of the group shape.</param>
		/// <returns>The <see cref="ExcelGroupShape"/> instance.</returns>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// Both corners are given as cell names and passed on unchanged, with no check here
			// that the first cell lies above and left of the second.
			return this.Add(new ExcelGroupShape(this.Worksheet), positionFromCell, positionToCell);
		}
		#endregion
	}
}
