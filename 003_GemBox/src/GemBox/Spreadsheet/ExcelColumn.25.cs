/*
 * Creates a column's cell collection, pairing the owning column with a first-to-last index range.
 */
namespace GemBox.Spreadsheet {
	public sealed partial class ExcelColumn : ExcelColumnRowBase {
		private sealed partial class ColumnCells : CellCollection {
			public ColumnCells(ExcelColumn column, int firstIndex, int lastIndex) : base(firstIndex, lastIndex) {
				this.column = column;
			}
		}
	}
}
