using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a collection of <see cref="ExcelGroupShape"/> instances.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		#region Constructor

		/// <summary>
		/// When source is omitted it stays null, and the base decides how a null source is treated.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingsOwner ownerDocument, IList<ExcelGroupShape> source = null)
			: base(ownerDocument, source)
		{ }

		/// <summary>
		/// Builds a collection from an existing one; newItems, when given, is passed on to the base
		/// together with source, so what it holds depends on how the base combines the two.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingsOwner ownerDocument, ExcelDrawingCollection<ExcelGroupShape> source, IList<ExcelGroupShape> newItems = null)
			: base(ownerDocument, source, newItems)
		{ }

		#endregion

		#region Methods

		#region Public

		/// <summary>
		/// Adds a new group shape along with a list of child drawing elements to be contained within it.
		/// </summary>
		/// <param name="left">Horizontal coordinate of the drawing's upper-left corner.</param>
		/// <param name="top">Vertical coordinate of the drawing's upper-left corner.</param>
		/// <param name="width">Horizontal size of the drawing.</param>
		/// <param name="height">Vertical size of the drawing.</param>
		/// <param name="unit">Unit of measurements to use for this method's parameters.</param>
		/// <returns>New group shape with a list of child drawing elements.</returns>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Each overload builds the group with the collection's own owner before handing it to
			// the base Add, so the new group and its future children belong to the same drawings
			// owner as this collection.
			return this.Add(new ExcelGroupShape(this.GetOwner()), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape along with a list of child drawing elements to be contained within it.
		/// </summary>
		/// <param name="positionFrom">Drawing's starting position.</param>
		/// <param name="width">Horizontal size of the drawing.</param>
		/// <param name="height">Vertical size of the drawing.</param>
		/// <param name="unit">Unit of measurements to use for this method's parameters.</param>
		/// <returns>New group shape with a list of child drawing elements.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// Only the starting anchor is given here; width and height in the stated unit fix the
			// far corner of the group.
			return this.Add(new ExcelGroupShape(this.GetOwner()), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape along with a list of child drawing elements to be contained within it.
		/// </summary>
		/// <param name="positionFromCell">Drawing's starting position.</param>
		/// <param name="width">Horizontal size of the drawing.</param>
		/// <param name="height">Vertical size of the drawing.</param>
		/// <param name="unit">Unit of measurements to use for this method's parameters.</param>
		/// <returns>New group shape with a list of child drawing elements.</returns>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The starting cell is passed on as text, so parsing the cell name and rejecting a bad
			// one are left to the base Add.
			return this.Add(new ExcelGroupShape(this.GetOwner()), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape along with a list of child drawing elements to be contained within it.
		/// </summary>
		/// <param name="positionFrom">Drawing's starting position.</param>
		/// <param name="positionTo">Drawing's ending position.</param>
		/// <returns>New group shape with a list of child drawing elements.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// With both anchors given, the group's size follows from the two cells, so no unit is
			// needed.
			return this.Add(new ExcelGroupShape(this.GetOwner()), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a new group shape along with a list of child drawing elements to be contained within it.
		/// </summary>
		/// <param name="positionFromCell">Drawing's starting position.</param>
		/// <param name="positionToCell">Drawing's ending position.</param>
		/// <returns>New group shape with a list of child drawing elements.</returns>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			return this.Add(new ExcelGroupShape(this.GetOwner()), positionFromCell, positionToCell);
		}

		#endregion

		#endregion
	}
}
