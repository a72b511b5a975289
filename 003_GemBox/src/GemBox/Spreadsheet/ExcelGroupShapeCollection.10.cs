using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// The collection used for creating, importing and exporting <see cref="ExcelGroupShape"/> instances.
	/// See <see cref="ExcelDrawingCollection{T}"/> for common members.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		#region Constructor

		internal ExcelGroupShapeCollection(DrawingContext owner, IList<ExcelGroupShape> addedItems = null) :
			base(owner, addedItems) {}

		/// <summary>
		/// This overload also takes an existing collection to build from, with the new owner as the
		/// drawing context; addedItems is optional, as in the constructor above.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingContext owner, ExcelDrawingCollection<ExcelGroupShape> original, IList<ExcelGroupShape> addedItems = null) :
			base(owner, original, addedItems) {}

		#endregion

		#region Add

		/// <summary>
		/// Adds <see cref="ExcelGroupShape"/> instance into <see cref="ExcelDrawingCollection{T}"/>,
		/// by creating group shape using <see cref="OneCellAnchor"/>.
		/// </summary>
		/// <param name="left">The left position. Uses <paramref name="unit"/>.</param>
		/// <param name="top">The top position. Uses <paramref name="unit"/>. </param>
		/// <param name="width">The width. Uses <paramref name="unit"/>.</param>
		/// <param name="height">The height. Uses <paramref name="unit"/>.</param>
		/// <param name="unit">Length unit of left, top, width and height parameters.</param>
		/// <returns>A new <see cref="ExcelGroupShape"/> instance, which represents an one-cell anchor group shape in the group shape collection.</returns>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Every overload builds a new shape from base.Owner, so the shape belongs to this
			// collection's drawing context before the base Add anchors and stores it; a shape made
			// for another context is never passed in.
			return this.Add(new ExcelGroupShape(base.Owner), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds <see cref="ExcelGroupShape"/> instance into <see cref="ExcelDrawingCollection{T}"/>,
		/// by creating group shape using <see cref="OneCellAnchor"/>.
		/// </summary>
		/// <param name="positionFrom">The position from.</param>
		/// <param name="width">The width. Uses <paramref name="unit"/>.</param>
		/// <param name="height">The height. Uses <paramref name="unit"/>.</param>
		/// <param name="unit">Length unit of the width and height parameters.</param>
		/// <returns>A new <see cref="ExcelGroupShape"/> instance, which represents an one-cell anchor group shape in the group shape collection.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// Only the top-left corner is tied to a cell here; width and height stay fixed lengths
			// in the given unit, so resizing rows or columns moves the shape but does not stretch
			// it.
			return this.Add(new ExcelGroupShape(base.Owner), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds <see cref="ExcelGroupShape"/> instance into <see cref="ExcelDrawingCollection{T}"/>,
		/// by creating group shape using <see cref="OneCellAnchor"/>.
		/// </summary>
		/// <param name="positionFromCell">The string representation of a cell the group shape should start from. E.g "C6".</param>
		/// <param name="width">The width. Uses <paramref name="unit"/>.</param>
		/// <param name="height">The height. Uses <paramref name="unit"/>.</param>
		/// <param name="unit">Length unit of the width and height parameters.</param>
		/// <returns>A new <see cref="ExcelGroupShape"/> instance, which represents an one-cell anchor group shape in the group shape collection.</returns>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// Same as the AnchorCell overload, but the start cell is given by name, for example
			// "C6".
			return this.Add(new ExcelGroupShape(base.Owner), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds <see cref="ExcelGroupShape"/> instance into <see cref="ExcelDrawingCollection{T}"/>,
		/// by creating group shape using <see cref="TwoCellAnchor"/>.
		/// </summary>
		/// <param name="positionFrom">The position from.</param>
		/// <param name="positionTo">The position to.</param>
		/// <returns>A new <see cref="ExcelGroupShape"/> instance, which represents an two-cell anchor group shape in the group shape collection.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// Both corners are tied to cells, so the shape's size follows the cells between
			// positionFrom and positionTo rather than any length unit.
			return this.Add(new ExcelGroupShape(base.Owner), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds <see cref="ExcelGroupShape"/> instance into <see cref="ExcelDrawingCollection{T}"/>,
		/// by creating group shape using <see cref="TwoCellAnchor"/>.
		/// </summary>
		/// <param name="positionFromCell">The string representation of a cell the group shape should start from. E.g "C6".</param>
		/// <param name="positionToCell">The string representation of a cell the group shape should end to. E.g "H10".</param>
		/// <returns>A new <see cref="ExcelGroupShape"/> instance, which represents an two-cell anchor group shape in the group shape collection.</returns>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// The two strings are cell names such as "C6" and "H10"; they are handed on as they
			// stand and parsed by the base Add, which decides what an invalid name does.
			return this.Add(new ExcelGroupShape(base.Owner), positionFromCell, positionToCell);
		}

		#endregion
	}
}
