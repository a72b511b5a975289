namespace GemBox.Spreadsheet
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// <para>Provides access to an enumerable, indexed collection of <see cref="ExcelGroupShape"/> objects.</para>
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		/// <summary>
		/// Used when the collection has no owner; items left null means the base type supplies the
		/// starting contents.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingContext ctx, IList<ExcelGroupShape> items = null) : base(ctx, items)
		{
		}
		/// <summary>
		/// Passes the owning collection on to the base type along with the drawing context; the
		/// other constructor passes only the context. Either way, items left null means the base
		/// type supplies the starting contents.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingContext ctx, ExcelDrawingCollection<ExcelGroupShape> owner, IList<ExcelGroupShape> items = null) : base(ctx, owner, items)
		{
		}

		/// <summary>
		/// Adds a <see cref="ExcelGroupShape"/> instance at the specified position with the specified size.
		/// </summary>
		/// <returns>The <see cref="ExcelGroupShape"/> instance that was added.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><para><paramref name="width"/> or <paramref name="height"/> is less than zero.</para> -or- <para><paramref name="unit"/> is not valid <see cref="LengthUnit"/> value.</para></exception>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Every public overload follows this pattern: it builds a new group shape bound to
			// this collection's worksheet and hands it to the base Add overload that takes the
			// same position arguments. Range, unit and cell-reference checks happen there, not
			// here.
			return Add(new ExcelGroupShape(GetWorksheet()), left, top, width, height, unit);
		}
		/// <summary>
		/// Adds a <see cref="ExcelGroupShape"/> instance at the specified cell with the specified size.
		/// </summary>
		/// <returns>The <see cref="ExcelGroupShape"/> instance that was added.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><para><paramref name="positionFrom.Column"/> or <paramref name="positionFrom.Row"/> is less than zero or greater then maximum value.</para><para>-or-</para><para><paramref name="width"/> or <paramref name="height"/> is less than zero.</para> -or- <para><paramref name="unit"/> is not valid <see cref="LengthUnit"/> value.</para></exception>
		[CLSCompliant(false)]
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// Anchors the top-left corner at the given cell and takes the size from width and
			// height in the given unit. A column or row below zero or above the sheet maximum
			// makes the base Add throw ArgumentOutOfRangeException.
			return Add(new ExcelGroupShape(GetWorksheet()), positionFrom, width, height, unit);
		}
		/// <summary>
		/// Adds a <see cref="ExcelGroupShape"/> instance at the specified cell with the specified size.
		/// </summary>
		/// <returns>The <see cref="ExcelGroupShape"/> instance that was added.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> or <paramref name="height"/> is less than zero.</exception>
		/// <exception cref="ArgumentException">The <paramref name="positionFromCell"/> is a not a valid cell reference.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="positionFromCell"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="positionFromCell"/> is empty string.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="unit"/> is not valid <see cref="LengthUnit"/> value.</exception>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// A null, empty or unparsable cell reference makes the base Add throw, as the
			// documented exceptions list.
			return Add(new ExcelGroupShape(GetWorksheet()), positionFromCell, width, height, unit);
		}
		/// <overloads>
		/// <summary>
		/// <para>Adds a <see cref="ExcelGroupShape"/> instance with the specified position.</para>
		/// </summary>
		/// </overloads>
		/// <summary>
		/// <para>Adds a <see cref="ExcelGroupShape"/> instance at the specified cells.</para>
		/// </summary>
		/// <returns>The <see cref="ExcelGroupShape"/> instance that was added.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><para><paramref name="positionFrom.Column"/> or <paramref name="positionFrom.Row"/> is less than zero or greater then maximum value.</para><para>-or-</para><para><paramref name="positionTo.Column"/> or <paramref name="positionTo.Row"/> is less than zero or greater then maximum value.</para></exception>
		[CLSCompliant(false)]
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// The shape is stretched between the two anchor cells, so no separate size or unit is
			// taken.
			return Add(new ExcelGroupShape(GetWorksheet()), positionFrom, positionTo);
		}
		/// <summary>
		/// <para>Adds a <see cref="ExcelGroupShape"/> instance at the specified cells.</para>
		/// </summary>
		/// <returns>The <see cref="ExcelGroupShape"/> instance that was added.</returns>
		/// <exception cref="ArgumentException"><para>The <paramref name="positionFromCell"/> is a not a valid cell reference.</para><para>-or-</para><para>The <paramref name="positionToCell"/> is a not a valid cell reference.</para></exception>
		/// <exception cref="ArgumentNullException"><para><paramref name="positionFromCell"/> is <see langword="null"/>.</para><para>-or-</para><para><paramref name="positionToCell"/> is <see langword="null"/>.</para></exception>
		/// <exception cref="ArgumentException"><para><paramref name="positionFromCell"/> is empty string.</para><para>-or-</para><para><paramref name="positionToCell"/> is empty string.</para></exception>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// Both references are checked the same way, so a bad positionToCell fails just as a
			// bad positionFromCell does.
			return Add(new ExcelGroupShape(GetWorksheet()), positionFromCell, positionToCell);
		}
	}
}
