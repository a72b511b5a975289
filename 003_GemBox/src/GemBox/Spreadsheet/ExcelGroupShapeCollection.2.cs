using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a collection of group shape objects.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		#region Constructor

		/// <summary>
		/// The optional internal list is passed to the base as is; when it is null, the base
		/// decides what backing store to use.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingOwner owner, IList<ExcelGroupShape> internalCollection = null)
			: base(owner, internalCollection)
		{
		}

		/// <summary>
		/// This overload also hands the base an existing drawing collection, so the base can tie
		/// this typed view to it; both the owner and that collection are passed through unchanged.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingOwner owner, ExcelDrawingCollection<ExcelGroupShape> drawingCollection, IList<ExcelGroupShape> internalCollection = null)
			: base(owner, drawingCollection, internalCollection)
		{
		}

		#endregion

		#region [Public] Methods: Add

		/// <summary>
		/// Adds a new group shape to the end of the collection.
		/// </summary>
		/// <param name="left">The position in worksheet from which the anchor will be set to float over cells ("oneCellAnchor").</param>
		/// <param name="top">The position in worksheet from which the anchor will be set to float over cells ("oneCellAnchor").</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <param name="unit">The unit of measurement used for the specified position, width and height.</param>
		/// <returns>A new group shape object.</returns>
		/// <exception cref="ArgumentException">
		/// <paramref name="left"/> is negative.
		/// -or- <paramref name="top"/> is negative.
		/// -or- <paramref name="width"/> is zero.
		/// -or- <paramref name="height"/> is zero.
		/// -or- <paramref name="width"/> is negative.
		/// -or- <paramref name="height"/> is negative.
		/// </exception>
		/// <exception cref="EnumValueOutOfRangeException"><paramref name="unit"/> is invalid.</exception>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Each overload builds the new group with this collection's owner before any argument
			// is checked, so the shape shares its owner with the collection it joins. Validation
			// of position, size and unit happens in the base Add overload that receives the shape.
			return this.Add(new ExcelGroupShape(this.Owner), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape to the end of the collection.
		/// </summary>
		/// <param name="positionFrom">The start position which is specified relative to the boundaries of the cell ("twoCellAnchor").</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <param name="unit">The unit of measurement used for the specified width and height.</param>
		/// <returns>A new group shape object.</returns>
		/// <exception cref="ArgumentNullException">
		/// 	<paramref name="positionFrom"/> is null.</exception>
		/// <exception cref="ArgumentException">
		///		<para>A cell anchor position is out of valid range.</para>
		///		<para>-or-</para>
		///		<para>Width is 0 or less.</para>
		///		<para>-or-</para>
		///		<para>Height is 0 or less.</para>
		///	</exception>
		/// <exception cref="EnumValueOutOfRangeException"><paramref name="unit"/> is invalid.</exception>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// The anchor gives only the starting cell, so the group's extent comes from width and
			// height in the given unit. Null and out-of-range anchors are rejected by the base Add
			// overload.
			return this.Add(new ExcelGroupShape(this.Owner), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape to the end of the collection.
		/// </summary>
		/// <param name="positionFromCell">A position string in the Excel A1 format.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <param name="unit">The unit of measurement used for the specified width and height.</param>
		/// <returns>A new group shape object.</returns>
		/// <exception cref="ArgumentException">
		///		<para><paramref name="positionFromCell"/> is not in the Excel A1 format.</para>
		///		<para>-or-</para>
		///		<para>A cell anchor position is out of valid range.</para>
		///		<para>-or-</para>
		///		<para>Width is 0 or less.</para>
		///		<para>-or-</para>
		///		<para>Height is 0 or less.</para>
		///	</exception>
		/// <exception cref="EnumValueOutOfRangeException"><paramref name="unit"/> is invalid.</exception>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The A1 string is passed through unparsed; the base Add overload turns it into a
			// starting cell and reports a malformed reference as an ArgumentException.
			return this.Add(new ExcelGroupShape(this.Owner), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape to the end of the collection.
		/// </summary>
		/// <param name="positionFrom">The start position which is specified relative to the boundaries of the cell ("twoCellAnchor").</param>
		/// <param name="positionTo">The end position which is specified relative to the boundaries of the cell ("twoCellAnchor").</param>
		/// <returns>A new group shape object.</returns>
		/// <exception cref="ArgumentNullException">
		///		<para><paramref name="positionFrom"/> is null.</para>
		///		<para>-or-</para>
		///		<para><paramref name="positionTo"/> is null.</para>
		///	</exception>
		/// <exception cref="ArgumentException">
		///		<para>A cell anchor position is out of valid range.</para>
		///		<para>-or-</para>
		///		<para><paramref name="positionFrom"/> and <paramref name="positionTo"/> do not specify a valid range.</para>
		///	</exception>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// Both corners come from anchors, so no size or unit is needed here; the base Add
			// overload checks that the two anchors form a valid range.
			return this.Add(new ExcelGroupShape(this.Owner), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a new group shape to the end of the collection.
		/// </summary>
		/// <param name="positionFromCell">A position string in the Excel A1 format.</param>
		/// <param name="positionToCell">A position string in the Excel A1 format.</param>
		/// <returns>A new group shape object.</returns>
		/// <exception cref="ArgumentNullException">
		///		<para><paramref name="positionFromCell"/> is null.</para>
		///		<para>-or-</para>
		///		<para><paramref name="positionToCell"/> is null.</para>
		///	</exception>
		/// <exception cref="ArgumentException">
		///		<para><paramref name="positionFromCell"/> or <paramref name="positionToCell"/> is not in the Excel A1 format.</para>
		///		<para>-or-</para>
		///		<para>A cell anchor position is out of valid range.</para>
		///		<para>-or-</para>
		///		<para><paramref name="positionFromCell"/> and <paramref name="positionToCell"/> do not specify a valid range.</para>
		///	</exception>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// Both strings are passed through unparsed, and the base Add overload checks them as
			// A1 references and as a valid range.
			return this.Add(new ExcelGroupShape(this.Owner), positionFromCell, positionToCell);
		}

		#endregion
	}
}
