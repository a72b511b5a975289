using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a collection of <see cref="ExcelGroupShape"/> instances.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		/// <summary>
		/// A null values argument leaves the base to create the backing list.
		/// </summary>
		internal ExcelGroupShapeCollection(MainDocument owner, IList<ExcelGroupShape> values = null)
			: base(owner, values)
		{
		}

		/// <summary>
		/// Builds a collection over the given source collection; passing values lets the caller
		/// supply the backing list instead of letting the base create one.
		/// </summary>
		internal ExcelGroupShapeCollection(MainDocument owner, ExcelDrawingCollection<ExcelGroupShape> source, IList<ExcelGroupShape> values = null)
			: base(owner, source, values)
		{
		}

		/// <summary>
		/// Adds new instance of <see cref="ExcelGroupShape"/> class at the specified position, width and height.
		/// </summary>
		/// <param name="left">The x-coordinate of the top-left point of a new shape.</param>
		/// <param name="top">The y-coordinate of the top-left point of a new shape.</param>
		/// <param name="width">The width of a new shape.</param>
		/// <param name="height">The height of a new shape.</param>
		/// <param name="unit">The unit of measure for positioning and sizing of a new shape.</param>
		/// <returns>The added <see cref="ExcelGroupShape"/>.</returns>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// The new group shape is constructed with this collection's owner so it belongs to the
			// same document before the base Add positions it and inserts it into the collection.
			return this.Add(new ExcelGroupShape(this.Owner), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds new instance of <see cref="ExcelGroupShape"/> class at the specified position and size.
		/// </summary>
		/// <param name="positionFrom">The position of the upper left point of a new shape.</param>
		/// <param name="width">The width of a new shape.</param>
		/// <param name="height">The height of a new shape.</param>
		/// <param name="unit">The unit of measure for sizing of a new shape.</param>
		/// <returns>The added <see cref="ExcelGroupShape"/>.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// Only the upper left corner is anchored to a cell; the lower right corner follows
			// from width and height in the given unit.
			return this.Add(new ExcelGroupShape(this.Owner), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds new instance of <see cref="ExcelGroupShape"/> class at the specified position and size.
		/// </summary>
		/// <param name="positionFromCell">The cell containing the position of the upper left point of a new shape.</param>
		/// <param name="width">The width of a new shape.</param>
		/// <param name="height">The height of a new shape.</param>
		/// <param name="unit">The unit of measure for sizing of a new shape.</param>
		/// <returns>The added <see cref="ExcelGroupShape"/>.</returns>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The cell name is handed on as it is, so turning it into an anchor and rejecting bad
			// names happens in the base Add.
			return this.Add(new ExcelGroupShape(this.Owner), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds new instance of <see cref="ExcelGroupShape"/> class at the specified position.
		/// </summary>
		/// <param name="positionFrom">The position of the upper left point of a new shape.</param>
		/// <param name="positionTo">The position of the lower right point of a new shape.</param>
		/// <returns>The added <see cref="ExcelGroupShape"/>.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// Both corners are anchored to cells, so the size comes from the two anchors and no
			// unit is needed.
			return this.Add(new ExcelGroupShape(this.Owner), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds new instance of <see cref="ExcelGroupShape"/> class at the specified position.
		/// </summary>
		/// <param name="positionFromCell">The cell containing the position of the upper left point of a new shape.</param>
		/// <param name="positionToCell">The cell containing the position of the lower right point of a new shape.</param>
		/// <returns>The added <see cref="ExcelGroupShape"/>.</returns>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// Each shape is created empty, so its child shapes must be added to the returned group
			// afterwards.
			return this.Add(new ExcelGroupShape(this.Owner), positionFromCell, positionToCell);
		}
	}
}
