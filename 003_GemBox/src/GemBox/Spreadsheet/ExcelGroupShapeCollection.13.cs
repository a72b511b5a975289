/*
 * Provides the public ways to add group shapes to a worksheet's drawings. Each Add overload builds
 * a new ExcelGroupShape for the collection's Worksheet. It then passes the shape and the given
 * placement to the inherited Add with the same position form and returns that call's result.
 */
namespace GemBox.Spreadsheet {

	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape> {

		internal ExcelGroupShapeCollection(evv worksheet, System.Collections.Generic.IList<ExcelGroupShape> source = null) : base(worksheet, source) { }
		/// <summary>
		/// Besides the worksheet, also hands the base a parent collection and an optional children
		/// list, which defaults to null.
		/// </summary>
		internal ExcelGroupShapeCollection(evv worksheet, ExcelDrawingCollection<ExcelGroupShape> parent, System.Collections.Generic.IList<ExcelGroupShape> children = null) : base(worksheet, parent, children) { }

		/// <summary>
		/// Creating the shape with this collection's Worksheet ties it to the same sheet as the
		/// collection.
		/// </summary>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit) {
			return this.Add(new ExcelGroupShape(Worksheet), left, top, width, height, unit);
		}

		/// <summary>
		/// Only the top-left corner is anchored; the extent comes from width and height in the
		/// given unit.
		/// </summary>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit) {
			return this.Add(new ExcelGroupShape(Worksheet), positionFrom, width, height, unit);
		}

		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit) {
			return this.Add(new ExcelGroupShape(Worksheet), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Both corners come from anchors, so no size or unit is needed.
		/// </summary>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo) {
			return this.Add(new ExcelGroupShape(Worksheet), positionFrom, positionTo);
		}

		public ExcelGroupShape Add(string positionFromCell, string positionToCell) {
			return this.Add(new ExcelGroupShape(Worksheet), positionFromCell, positionToCell);
		}

	}

}
