/*
 * Creates a row's cell collection, pairing the owning row with a first-to-last index range.
 */
namespace GemBox.Spreadsheet {
	public sealed partial class ExcelRow : ExcelColumnRowBase {
		private sealed partial class RowCells : CellCollection {
			public RowCells(ExcelRow row, int firstIndex, int lastIndex) : base(firstIndex, lastIndex) {
				this.row = row;
			}
		}
	}
}
