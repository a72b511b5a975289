/*
 * Creates group shapes for a worksheet's drawings. Each public Add overload constructs a new
 * ExcelGroupShape from the value EnsureDrawingGroupContainer returns. It then passes that shape,
 * with the caller's position arguments, to an inherited Add overload of matching signature and
 * returns its result.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		internal ExcelGroupShapeCollection(WorksheetDrawingCollection container, IList<ExcelGroupShape> value = null) : base(container, value)
		{
		}

		internal ExcelGroupShapeCollection(WorksheetDrawingCollection container, ExcelDrawingCollection<ExcelGroupShape> source, IList<ExcelGroupShape> value = null) : base(container, source, value)
		{
		}

		#region Add - double

		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// The container is fetched on every call, before positioning, because the shape's
			// constructor takes it.
			return Add(new ExcelGroupShape(EnsureDrawingGroupContainer()), left, top, width, height, unit);
		}

		#endregion

		#region Add - start & end

		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			return Add(new ExcelGroupShape(EnsureDrawingGroupContainer()), positionFrom, width, height, unit);
		}

		/// <summary>
		/// This is the cell-name form of the anchor overload, and the string is passed on unparsed
		/// here.
		/// </summary>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			return Add(new ExcelGroupShape(EnsureDrawingGroupContainer()), positionFromCell, width, height, unit);
		}

		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			return Add(new ExcelGroupShape(EnsureDrawingGroupContainer()), positionFrom, positionTo);
		}

		/// <summary>
		/// Both corners are given as cell names, so no size or unit is passed.
		/// </summary>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			return Add(new ExcelGroupShape(EnsureDrawingGroupContainer()), positionFromCell, positionToCell);
		}

		#endregion
	}
}
