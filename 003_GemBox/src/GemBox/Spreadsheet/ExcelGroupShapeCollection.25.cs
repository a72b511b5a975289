/*
 * Each Add overload creates a new ExcelGroupShape whose owner comes from CreateChildOwner, then
 * hands it to an inherited Add overload with the same position arguments and returns that call's
 * result; the constructors only forward their arguments to the base collection.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents the collection of Excel group shapes.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		#region Construction

		internal ExcelGroupShapeCollection(DrawingOwner owner, IList<ExcelGroupShape> items = null)
			: base(owner, items)
		{
		}

		/// <summary>
		/// Passes the source collection to the base constructor along with the owner and the
		/// optional items.
		/// </summary>
		internal ExcelGroupShapeCollection(DrawingOwner owner, ExcelDrawingCollection<ExcelGroupShape> source, IList<ExcelGroupShape> items = null)
			: base(owner, source, items)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// The owner is created before the shape is placed, so the shape is built already tied to
		/// this collection's owner.
		/// </summary>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
			=> Add(new ExcelGroupShape(CreateChildOwner()), left, top, width, height, unit);

		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
			=> Add(new ExcelGroupShape(CreateChildOwner()), positionFrom, width, height, unit);

		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
			=> Add(new ExcelGroupShape(CreateChildOwner()), positionFromCell, width, height, unit);

		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
			=> Add(new ExcelGroupShape(CreateChildOwner()), positionFrom, positionTo);

		/// <summary>
		/// Cell positions are given as strings here and passed through unparsed.
		/// </summary>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
			=> Add(new ExcelGroupShape(CreateChildOwner()), positionFromCell, positionToCell);

		#endregion
	}
}
