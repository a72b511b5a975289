/*
 * Builds a row's cell range from first and last bounds and keeps the owning row in sqp.
 */
namespace GemBox.Spreadsheet {
    public sealed partial class ExcelRow : ExcelColumnRowBase {
        [System.Reflection.DefaultMember("Item")]
        private sealed partial class RowCells : CellRange {
            public RowCells(ExcelRow row, int first, int last) : base(first, last) {
                sqp = row;
            }
        }
    }
}
