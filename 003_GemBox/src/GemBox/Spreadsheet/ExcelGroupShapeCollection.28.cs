using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a collection of <see cref="ExcelGroupShape"/> instances.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		#region Constructors

		/// <summary>
		/// A null drawing list is passed through to the base collection unchanged, so any handling
		/// of an empty or missing list is left to the base constructor.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingCollectionOwner paraOwner, IList<ExcelGroupShape> paraDrawings = null) : base(paraOwner, paraDrawings)
		{
		}

		/// <summary>
		/// Builds this collection for a new owner from an existing collection plus an optional list
		/// of extra groups; both are handed to the base constructor unchanged.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingCollectionOwner paraOwner, ExcelDrawingCollection<ExcelGroupShape> paraDrawingsToClone, IList<ExcelGroupShape> paraDrawingsToAdd = null) : base(paraOwner, paraDrawingsToClone, paraDrawingsToAdd)
		{
		}

		#endregion

		#region Methods

		#region Add, AddClone

		/// <summary>
		/// Adds a new object to the current collection offset from the top-left corner of the page by specified values
		/// and with specified dimensions.
		/// </summary>
		/// <param name="left">The distance between the left edge of the active page in a worksheet and the left edge of the object.</param>
		/// <param name="top">The distance between the top edge of the active page in a worksheet and the top edge of the object.</param>
		/// <param name="width">The width of the object.</param>
		/// <param name="height">The height of the object.</param>
		/// <param name="unit">The unit of measure for <paramref name="left"/>, <paramref name="top"/>, <paramref name="width"/>, and <paramref name="height"/>.</param>
		/// <returns>An added object.</returns>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// The cast assumes the owner of this collection also implements ISheetOwner; a new
			// group is always created against that owner's worksheet before the shared base Add
			// places it, so construction and placement stay in two separate steps.
			return Add(new ExcelGroupShape(((ISheetOwner) Owner).Worksheet), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a new object to the current collection located relative to the position of the specified top-left cell in a worksheet
		/// and with specified dimensions.
		/// </summary>
		/// <param name="positionFrom">Position of the object's top-left cell in a worksheet.</param>
		/// <param name="width">The width of the object.</param>
		/// <param name="height">The height of the object.</param>
		/// <param name="unit">The unit of measure for <paramref name="width"/> and <paramref name="height"/>.</param>
		/// <returns>An added object.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// Only the size is given here; the top-left cell fixes the position, so width and
			// height are read in the given unit.
			return Add(new ExcelGroupShape(((ISheetOwner) Owner).Worksheet), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a new object to the current collection located relative to the position of the specified top-left cell in a worksheet
		/// and with specified dimensions.
		/// </summary>
		/// <param name="positionFromCell">Position of the object's top-left cell in a worksheet.</param>
		/// <param name="width">The width of the object.</param>
		/// <param name="height">The height of the object.</param>
		/// <param name="unit">The unit of measure for <paramref name="width"/> and <paramref name="height"/>.</param>
		/// <returns>An added object.</returns>
		/// <exception cref="T:System.ArgumentException">String is empty.</exception>
		/// <exception cref="T:System.FormatException">Invalid cell or range of cells.</exception>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The cell reference string is parsed by the shared base Add, which raises the
			// documented empty-string and format exceptions before the group is placed.
			return Add(new ExcelGroupShape(((ISheetOwner) Owner).Worksheet), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a new object to the current collection located relative to the position of the specified top-left and bottom-right cells
		/// in a worksheet.
		/// </summary>
		/// <param name="positionFrom">Position of the object's top-left cell in a worksheet.</param>
		/// <param name="positionTo">Position of the object's bottom-right cell in a worksheet.</param>
		/// <returns>An added object.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// No size is given here; the extent follows from the two anchor cells alone.
			return Add(new ExcelGroupShape(((ISheetOwner) Owner).Worksheet), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a new object to the current collection located relative to the position of the specified top-left and bottom-right cells
		/// in a worksheet.
		/// </summary>
		/// <param name="positionFromCell">Position of the object's top-left cell in a worksheet.</param>
		/// <param name="positionToCell">Position of the object's bottom-right cell in a worksheet.</param>
		/// <returns>An added object.</returns>
		/// <exception cref="T:System.ArgumentException">String is empty.</exception>
		/// <exception cref="T:System.FormatException">Invalid cell or range of cells.</exception>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// Both references are parsed by the base Add; if either one is invalid, that call
			// throws the documented exceptions.
			return Add(new ExcelGroupShape(((ISheetOwner) Owner).Worksheet), positionFromCell, positionToCell);
		}

		#endregion

		#endregion
	}
}
