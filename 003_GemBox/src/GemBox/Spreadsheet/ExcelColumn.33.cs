/*
 * Creates a column's cell collection over the given first and last index bounds.
 */
namespace GemBox.Spreadsheet {
    public sealed partial class ExcelColumn : ExcelColumnRowBase {
        private sealed partial class ColumnCellCollection : CellCollection {
            public ColumnCellCollection(ExcelColumn collection, int firstColumnIndex, int lastColumnIndex) : base(firstColumnIndex, lastColumnIndex) {
                // Records the column these cells belong to.
                _owner = collection;
            }
        }
    }
}
