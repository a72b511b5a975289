using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a collection of Excel group shapes.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		#region Constructors

		/// <summary>
		/// Wraps the given container; items, when passed, become the initial contents, and with
		/// null the base collection decides the starting state.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingContainer container, IList<ExcelGroupShape> items = null) : base(container, items)
		{
		}

		/// <summary>
		/// Builds a collection tied to container that is also associated with source, with the same
		/// optional items.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingContainer container, ExcelDrawingCollection<ExcelGroupShape> source, IList<ExcelGroupShape> items = null) : base(container, source, items)
		{
		}
		#endregion

		#region Methods

		/// <summary>
		/// Adds a new group shape to the worksheet.
		/// </summary>
		/// <param name="left">The distance from the left to the top-left corner of the shape.</param>
		/// <param name="top">The distance from the top to the top-left corner of the shape.</param>
		/// <param name="width">The width of the shape.</param>
		/// <param name="height">The height of the shape.</param>
		/// <param name="unit">The length unit to use when setting shape position and size.</param>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Every Add overload creates the shape against this collection's container before
			// positioning it, so the shape is already tied to the worksheet when the base Add
			// places and stores it.
			return Add(new ExcelGroupShape(GetContainer()), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape to the worksheet.
		/// </summary>
		/// <param name="positionFrom">The position to use for the shape top-left corner.</param>
		/// <param name="width">The width of the shape.</param>
		/// <param name="height">The height of the shape.</param>
		/// <param name="unit">The length unit to use when setting shape position and size.</param>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			return Add(new ExcelGroupShape(GetContainer()), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape to the worksheet.
		/// </summary>
		/// <param name="positionFromCell">The cell reference to use for the shape top-left corner.</param>
		/// <param name="width">The width of the shape.</param>
		/// <param name="height">The height of the shape.</param>
		/// <param name="unit">The length unit to use when setting shape position and size.</param>
		/// <exception cref="ArgumentException" accessor="get">Invalid cell reference.</exception>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The string is a cell reference; parsing happens in the base Add, which raises
			// ArgumentException for an invalid reference.
			return Add(new ExcelGroupShape(GetContainer()), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape to the worksheet.
		/// </summary>
		/// <param name="positionFrom">The position to use for the shape top-left corner.</param>
		/// <param name="positionTo">The position to use for the shape bottom-right corner.</param>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// Size comes from the two anchors rather than from width, height and a unit.
			return Add(new ExcelGroupShape(GetContainer()), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a new group shape to the worksheet.
		/// </summary>
		/// <param name="positionFromCell">The cell reference to use for the shape top-left corner.</param>
		/// <param name="positionToCell">The cell reference to use for the shape bottom-right corner.</param>
		/// <exception cref="ArgumentException" accessor="get">Invalid cell reference.</exception>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// Both references are parsed by the base Add; either one being invalid raises
			// ArgumentException.
			return Add(new ExcelGroupShape(GetContainer()), positionFromCell, positionToCell);
		}
		#endregion
	}
}
