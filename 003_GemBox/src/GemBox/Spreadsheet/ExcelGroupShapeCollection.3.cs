/*
 * Keeps a worksheet's group shapes: each Add overload creates a new ExcelGroupShape from dbiz()
 * and hands it, with the position arguments, to another Add overload that takes the shape,
 * returning that overload's result.
 */
namespace GemBox.Spreadsheet
{
	using System.Collections.Generic;

	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		internal ExcelGroupShapeCollection(lde parent, IList<ExcelGroupShape> items = null)
			: base(parent, items)
		{
		}

		internal ExcelGroupShapeCollection(lde parent, ExcelDrawingCollection<ExcelGroupShape> source, IList<ExcelGroupShape> items = null)
			: base(parent, source, items)
		{
		}

		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Every call builds a fresh ExcelGroupShape, so two calls never return the same shape
			// instance.
			return Add(new ExcelGroupShape(dbiz()), left, top, width, height, unit);
		}

		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			return Add(new ExcelGroupShape(dbiz()), positionFrom, width, height, unit);
		}

		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			return Add(new ExcelGroupShape(dbiz()), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Unlike the overloads above, this one and the next take no width, height or unit; only
		/// the two anchors are passed on.
		/// </summary>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			return Add(new ExcelGroupShape(dbiz()), positionFrom, positionTo);
		}

		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			return Add(new ExcelGroupShape(dbiz()), positionFromCell, positionToCell);
		}
	}
}
