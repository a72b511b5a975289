namespace GemBox.Spreadsheet
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// A collection of group shape objects.
	/// </summary>
	/// <seealso cref="ExcelDrawingCollection{T}" />
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		/// <summary>
		/// The parent is passed to the base collection unchanged. When items is null, the base
		/// decides how the collection starts out.
		/// </summary>
		internal ExcelGroupShapeCollection(fxs parent, IList<ExcelGroupShape> items = null) : base(parent, items) { }

		/// <summary>
		/// This overload also passes a source collection to the base. How the source relates to the
		/// new collection is decided by the base, not here.
		/// </summary>
		internal ExcelGroupShapeCollection(fxs parent, ExcelDrawingCollection<ExcelGroupShape> source, IList<ExcelGroupShape> items = null)
			: base(parent, source, items) { }

		/// <summary>
		/// Adds a new group shape to the collection.
		/// </summary>
		/// <param name="left">The left screen coordinate.</param>
		/// <param name="top">The top screen coordinate.</param>
		/// <param name="width">The group shape width.</param>
		/// <param name="height">The group shape height.</param>
		/// <param name="unit">The length unit.</param>
		/// <returns>The newly created group shape.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width" /> and <paramref name="height" /> must be greater than 0.</exception>
		/// <exception cref="NotSupportedException">Inserting a drawing object directly into <see cref="ExcelWorksheet.Rows">rows</see>, <see cref="ExcelWorksheet.Columns">columns</see> or <see cref="ExcelWorksheet.Cells">cells</see> is not supported.</exception>
		/// <exception cref="NotSupportedException">Replacing an inserted drawing object with an orphan is not supported.</exception>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Each overload makes a new, unattached group shape and hands it to the inherited Add
			// with the same arguments. Width, height, position checks and attachment all happen
			// there, so this method adds no validation of its own. The shape is built from coya()
			// on this collection, which fixes its owning context before it is inserted.
			return Add(new ExcelGroupShape(coya()), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape to the collection.
		/// </summary>
		/// <param name="positionFrom">The position from which the drawing object is attached.</param>
		/// <param name="width">The group shape width.</param>
		/// <param name="height">The group shape height.</param>
		/// <param name="unit">The length unit.</param>
		/// <returns>The newly created group shape.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width" /> and <paramref name="height" /> must be greater than 0.</exception>
		/// <exception cref="NotSupportedException">Inserting a drawing object directly into <see cref="ExcelWorksheet.Rows">rows</see>, <see cref="ExcelWorksheet.Columns">columns</see> or <see cref="ExcelWorksheet.Cells">cells</see> is not supported.</exception>
		/// <exception cref="NotSupportedException">Replacing an inserted drawing object with an orphan is not supported.</exception>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// This anchors only the starting corner. The far corner follows from width and height
			// in the given unit, and the inherited Add rejects values that are not greater than 0.
			return Add(new ExcelGroupShape(coya()), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape to the collection.
		/// </summary>
		/// <param name="positionFromCell">The name of the cell from which the drawing object is attached.</param>
		/// <param name="width">The group shape width.</param>
		/// <param name="height">The group shape height.</param>
		/// <param name="unit">The length unit.</param>
		/// <returns>The newly created group shape.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width" /> and <paramref name="height" /> must be greater than 0.</exception>
		/// <exception cref="NotSupportedException">Inserting a drawing object directly into <see cref="ExcelWorksheet.Rows">rows</see>, <see cref="ExcelWorksheet.Columns">columns</see> or <see cref="ExcelWorksheet.Cells">cells</see> is not supported.</exception>
		/// <exception cref="NotSupportedException">Replacing an inserted drawing object with an orphan is not supported.</exception>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The cell name is passed to the inherited Add as a string and is not parsed here.
			return Add(new ExcelGroupShape(coya()), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape to the collection.
		/// </summary>
		/// <param name="positionFrom">The position from which the drawing object is attached.</param>
		/// <param name="positionTo">The position to which the drawing object is attached.</param>
		/// <returns>The newly created group shape.</returns>
		/// <exception cref="NotSupportedException">Inserting a drawing object directly into <see cref="ExcelWorksheet.Rows">rows</see>, <see cref="ExcelWorksheet.Columns">columns</see> or <see cref="ExcelWorksheet.Cells">cells</see> is not supported.</exception>
		/// <exception cref="NotSupportedException">Replacing an inserted drawing object with an orphan is not supported.</exception>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// Both corners come from anchors, so no width, height or unit is taken. The size
			// follows from the two positions.
			return Add(new ExcelGroupShape(coya()), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a new group shape to the collection.
		/// </summary>
		/// <param name="positionFromCell">The name of the cell from which the drawing object is attached.</param>
		/// <param name="positionToCell">The name of the cell to which the drawing object is attached.</param>
		/// <returns>The newly created group shape.</returns>
		/// <exception cref="NotSupportedException">Inserting a drawing object directly into <see cref="ExcelWorksheet.Rows">rows</see>, <see cref="ExcelWorksheet.Columns">columns</see> or <see cref="ExcelWorksheet.Cells">cells</see> is not supported.</exception>
		/// <exception cref="NotSupportedException">Replacing an inserted drawing object with an orphan is not supported.</exception>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// This is the cell-name form of the two-anchor overload. Both names go to the
			// inherited Add unparsed, and any failure is raised there, after the new shape has
			// already been created.
			return Add(new ExcelGroupShape(coya()), positionFromCell, positionToCell);
		}
	}
}
