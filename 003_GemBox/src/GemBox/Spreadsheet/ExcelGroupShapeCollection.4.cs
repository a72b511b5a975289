using System;
using System.Collections.Generic;
using System.Drawing;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Provides fast way to add, retrieve, move and remove group drawings.
	/// </summary>
	/// <remarks>
	/// <para>Every worksheet contains one collection of group drawings representing group drawings drawn on that worksheet.</para>
	/// <para>Use <see cref="ExcelGroupShapeCollection.Add(double, double, double, double, LengthUnit)"/> method to add a new group drawing.</para>
	/// <para>Use <see cref="ExcelWorksheet.GroupShapes"/> property to access group drawing collection for the worksheet.</para>
	/// </remarks>
	/// <seealso cref="ExcelDrawingCollection{T}" />
	/// <seealso cref="ExcelWorksheet.GroupShapes" />
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		/// <summary>
		/// Builds the collection over an optional existing list of group shapes; with no list the
		/// base class decides the starting contents.
		/// </summary>
		internal ExcelGroupShapeCollection(WorksheetContext worksheetContext, IList<ExcelGroupShape> items = null) : base(worksheetContext, items)
		{
		}

		/// <summary>
		/// Builds the collection for a worksheet context from another drawing collection, which is
		/// passed to the base constructor with the optional list of items.
		/// </summary>
		internal ExcelGroupShapeCollection(WorksheetContext worksheetContext, ExcelDrawingCollection<ExcelGroupShape> source, IList<ExcelGroupShape> items = null) : base(worksheetContext, source, items)
		{
		}

		/// <summary>
		/// Adds a group drawing at the specified position.
		/// </summary>
		/// <param name="left">The drawing left offset.</param>
		/// <param name="top">The drawing top offset.</param>
		/// <param name="width">The drawing width.</param>
		/// <param name="height">The drawing height.</param>
		/// <param name="unit">The drawing length unit.</param>
		/// <returns>A new group drawing.</returns>
		/// <remarks>
		/// <para>All <paramref name="left"/>, <paramref name="top"/>, <paramref name="width"/> and <paramref name="height"/> values
		/// represent distances from left, top, right and bottom edges of start column/row to left, top, right bottom edges of end column/row.
		/// In other words, cell measures are ignored, so left is in fact from left edge of column that starts with position 0.
		/// For example, left offset of 20 in 2<sup>nd</sup> column which has width of 28 will be anchored exactly 20 points from the left bound of column.</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Pixel"/>, all values are relative to 96 pixels per inch.</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Centimeter"/>, all values are relative to 28.346 pixels per centimeter (96 pixels per inch).</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Point"/>, all values are relative to 1.333 pixels per point (72 points per inch).</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Inch"/>, all values are relative to 96 pixels per inch.</para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="left"/> is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="top"/> is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is less or equal to 0.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="height"/> is less or equal to 0.</exception>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// A fresh drawing context is made for each call, so every new group shape gets its own
			// context and none is shared with another drawing in the collection. The validation
			// listed for this overload, such as a negative offset or a width that is not positive,
			// is left to the base class Add that receives the new shape.
			return this.Add(new ExcelGroupShape(CreateDrawingContext()), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a group drawing at the specified positions.
		/// </summary>
		/// <param name="positionFrom">The cell where drawing should start.</param>
		/// <param name="width">The drawing width.</param>
		/// <param name="height">The drawing height.</param>
		/// <param name="unit">The drawing length unit.</param>
		/// <returns>A new group drawing.</returns>
		/// <remarks>
		/// <para>All <paramref name="width"/> and <paramref name="height"/> values are relative to cell that starts at <paramref name="positionFrom"/>.</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Pixel"/>, all values are relative to 96 pixels per inch.</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Centimeter"/>, all values are relative to 28.346 pixels per centimeter (96 pixels per inch).</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Point"/>, all values are relative to 1.333 pixels per point (72 points per inch).</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Inch"/>, all values are relative to 96 pixels per inch.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">Argument <paramref name="positionFrom"/> is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is less or equal to 0.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="height"/> is less or equal to 0.</exception>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// Same pattern as the offset overload, but the shape is anchored to a start cell and
			// sized from there. A null start cell and non-positive sizes are rejected by the base
			// class Add, after the shape and its context have already been built.
			return this.Add(new ExcelGroupShape(CreateDrawingContext()), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a group drawing at the specified position.
		/// </summary>
		/// <param name="positionFromCell">The cell position where drawing should start e.g. "A1".</param>
		/// <param name="width">The drawing width.</param>
		/// <param name="height">The drawing height.</param>
		/// <param name="unit">The drawing length unit.</param>
		/// <returns>A new group drawing.</returns>
		/// <remarks>
		/// <para>All <paramref name="width"/> and <paramref name="height"/> values are relative to cell that starts at <paramref name="positionFromCell"/>.</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Pixel"/>, all values are relative to 96 pixels per inch.</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Centimeter"/>, all values are relative to 28.346 pixels per centimeter (96 pixels per inch).</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Point"/>, all values are relative to 1.333 pixels per point (72 points per inch).</para>
		/// <para>If <paramref name="unit"/> is of type <see cref="LengthUnit.Inch"/>, all values are relative to 96 pixels per inch.</para>
		/// </remarks>
		/// <exception cref="ArgumentException"><paramref name="positionFromCell"/> contains empty string.</exception>
		/// <exception cref="ArgumentNullException">Argument <paramref name="positionFromCell"/> is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is less or equal to 0.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="height"/> is less or equal to 0.</exception>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The cell name string, such as "A1", is passed through as given and is not parsed
			// here. Because the shape is constructed before the call, a null or empty name still
			// costs one new drawing context before the argument is rejected.
			return this.Add(new ExcelGroupShape(CreateDrawingContext()), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a group drawing at the specified positions.
		/// </summary>
		/// <param name="positionFrom">The cell where drawing should start.</param>
		/// <param name="positionTo">The cell where drawing should end.</param>
		/// <returns>A new group drawing.</returns>
		/// <exception cref="ArgumentNullException">Argument <paramref name="positionFrom"/> is null.</exception>
		/// <exception cref="ArgumentNullException">Argument <paramref name="positionTo"/> is null.</exception>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// Two-cell anchoring takes no size or unit, because the drawing's extent comes from
			// the cells it lies between. Null checks on both cells are done by the base class Add.
			return this.Add(new ExcelGroupShape(CreateDrawingContext()), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a group drawing at the specified positions.
		/// </summary>
		/// <param name="positionFromCell">The cell position where drawing should start e.g. "A1".</param>
		/// <param name="positionToCell">The cell position where drawing should end e.g. "B2".</param>
		/// <returns>A new group drawing.</returns>
		/// <remarks>
		/// <para>All <paramref name="positionFromCell"/> and <paramref name="positionToCell"/> values represent cells between which drawing should lie.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">Argument <paramref name="positionFromCell"/> is null.</exception>
		/// <exception cref="ArgumentNullException">Argument <paramref name="positionToCell"/> is null.</exception>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// The string form of two-cell anchoring, with names like "A1" and "B2". The same rule
			// applies: no width, height or unit is passed, and the area between the two cells sets
			// the drawing's bounds.
			return this.Add(new ExcelGroupShape(CreateDrawingContext()), positionFromCell, positionToCell);
		}
	}
}
