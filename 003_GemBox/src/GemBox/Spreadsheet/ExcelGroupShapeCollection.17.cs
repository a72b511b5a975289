using GemBox.Spreadsheet.Drawings;
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a collection of <see cref="ExcelGroupShape"/> objects.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		/// <summary>
		/// The inner list is optional and passed to the base as given, so a null list is left for
		/// the base to handle.
		/// </summary>
		internal ExcelGroupShapeCollection(ExcelWorksheet worksheet, IList<ExcelGroupShape> innerList = null)
			: base(worksheet, innerList)
		{
		}

		/// <summary>
		/// Passes an earlier collection on to the base alongside the worksheet; what is taken over
		/// from it is decided there.
		/// </summary>
		internal ExcelGroupShapeCollection(ExcelWorksheet worksheet, ExcelDrawingCollection<ExcelGroupShape> oldCollection, IList<ExcelGroupShape> innerList = null)
			: base(worksheet, oldCollection, innerList)
		{
		}

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> with specified left and top positions (relative to the top-left corner of the worksheet)
		/// and the <paramref name="width"/> and <paramref name="height"/> sizes of the group shape.
		/// </summary>
		/// <param name="left">The left position of the group shape, relative to the left edge of the worksheet.</param>
		/// <param name="top">The top position of the group shape, relative to the top edge of the worksheet.</param>
		/// <param name="width">The width size of the group shape.</param>
		/// <param name="height">The height size of the group shape.</param>
		/// <param name="unit">The measurement unit of the <paramref name="left"/>, <paramref name="top"/>, <paramref name="width"/> and <paramref name="height"/>.
		/// Available units: <see cref="LengthUnit.Pixel"/>, <see cref="LengthUnit.Point"/>.</param>
		/// <returns>The newly added group shape.</returns>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Every public Add overload builds the group shape against this collection's own
			// Worksheet before handing it to the base Add, so a shape created here always belongs
			// to the sheet that owns the collection; positioning and insertion are left to the
			// inherited overload.
			return Add(new ExcelGroupShape(this.Worksheet), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> with the top-left corner at the specified <paramref name="positionFrom"/>
		/// and the <paramref name="width"/> and <paramref name="height"/> sizes of the group shape.
		/// </summary>
		/// <param name="positionFrom">The <see cref="AnchorCell"/> position from where to insert the group shape.</param>
		/// <param name="width">The width size of the group shape.</param>
		/// <param name="height">The height size of the group shape.</param>
		/// <param name="unit">The measurement unit for the <paramref name="width"/> and <paramref name="height"/> parameters.
		/// Available units: <see cref="LengthUnit.Pixel"/>, <see cref="LengthUnit.Point"/>.</param>
		/// <returns>The newly added group shape.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// Only width and height carry the unit here; the top-left corner comes from the anchor
			// cell, so the shape's absolute position follows that cell rather than a fixed offset.
			return Add(new ExcelGroupShape(this.Worksheet), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> with the top-left corner at the specified <paramref name="positionFromCell"/>
		/// and the <paramref name="width"/> and <paramref name="height"/> sizes of the group shape.
		/// </summary>
		/// <param name="positionFromCell">The top-left corner cell (e.g. A1) locating the group shape.</param>
		/// <param name="width">The width size of the group shape.</param>
		/// <param name="height">The height size of the group shape.</param>
		/// <param name="unit">The measurement unit for the <paramref name="width"/> and <paramref name="height"/> parameters.
		/// Available units: <see cref="LengthUnit.Pixel"/>, <see cref="LengthUnit.Point"/>.</param>
		/// <returns>The newly added group shape.</returns>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The cell name (such as A1) is passed on unparsed, so reading the reference and
			// reacting to a malformed or empty name is left to the inherited Add.
			return Add(new ExcelGroupShape(this.Worksheet), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> with the top-left corner at the specified <paramref name="positionFrom"/>
		/// and the bottom-right corner at the specified <paramref name="positionTo"/>.
		/// </summary>
		/// <param name="positionFrom">The <see cref="AnchorCell"/> position from where to insert the group shape.</param>
		/// <param name="positionTo">The <see cref="AnchorCell"/> position to where to span the group size.</param>
		/// <returns>The newly added group shape.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// No size or unit is taken here: the two anchors alone fix both corners, so the
			// shape's extent is whatever lies between them.
			return Add(new ExcelGroupShape(this.Worksheet), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> with the top-left corner at the specified <paramref name="positionFromCell"/>
		/// and the bottom-right corner at the specified <paramref name="positionToCell"/>.
		/// </summary>
		/// <param name="positionFromCell">The top-left corner cell (e.g. A1) locating the group shape.</param>
		/// <param name="positionToCell">The bottom-right corner cell (e.g. F20) spanning the group shape size.</param>
		/// <returns>The newly added group shape.</returns>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// Same as the anchor form above, but with cell names (such as A1 and F20) that the
			// inherited Add is left to read.
			return Add(new ExcelGroupShape(this.Worksheet), positionFromCell, positionToCell);
		}
	}
}
