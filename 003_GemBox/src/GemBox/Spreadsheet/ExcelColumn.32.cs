/*
 * Builds a column's cell range from first and last bounds and keeps the owning column in sea.
 */
namespace GemBox.Spreadsheet {
    public sealed partial class ExcelColumn : ExcelColumnRowBase {
        [System.Reflection.DefaultMember("Item")]
        private sealed partial class ColumnCells : CellRange {
            public ColumnCells(ExcelColumn column, int first, int last) : base(first, last) {
                sea = column;
            }
        }
    }
}
