namespace GemBox.Spreadsheet
{
	using System.Collections.Generic;

	/// <summary>
	/// Represents a collection of existing <see cref="ExcelGroupShape"/> instances.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		/// <summary>
		/// Internal so that only the library creates the collection for its owning worksheet.
		/// Passing no shape list leaves the base class to decide the backing storage.
		/// </summary>
		internal ExcelGroupShapeCollection(ExcelWorksheet owner, IList<ExcelGroupShape> shapes = null) : base(owner, shapes) { }

		/// <summary>
		/// This overload also takes an existing drawings collection, so this view can share
		/// drawings with another collection. The optional shapeList is handed to the base class
		/// unchanged.
		/// </summary>
		internal ExcelGroupShapeCollection(ExcelWorksheet owner, ExcelDrawingCollection<ExcelGroupShape> drawings, IList<ExcelGroupShape> shapeList = null) : base(owner, drawings, shapeList) { }

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> instance in the collection.
		/// </summary>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
			=> base.Add(new ExcelGroupShape(this.Owner.Workbook), left, top, width, height, unit);

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> instance in the collection.
		/// </summary>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
			=> base.Add(new ExcelGroupShape(this.Owner.Workbook), positionFrom, width, height, unit);

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> instance in the collection.
		/// </summary>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
			=> base.Add(new ExcelGroupShape(this.Owner.Workbook), positionFromCell, width, height, unit);

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> instance in the collection.
		/// </summary>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
			=> base.Add(new ExcelGroupShape(this.Owner.Workbook), positionFrom, positionTo);

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> instance in the collection.
		/// </summary>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
			=> base.Add(new ExcelGroupShape(this.Owner.Workbook), positionFromCell, positionToCell);
	}
}
