/*
 * Creates a row's cell collection over the given first and last index bounds.
 */
namespace GemBox.Spreadsheet {
    public sealed partial class ExcelRow : ExcelColumnRowBase {
        private sealed partial class RowCellCollection : CellCollection {
            public RowCellCollection(ExcelRow collection, int firstRowIndex, int lastRowIndex) : base(firstRowIndex, lastRowIndex) {
                // Records the owning row.
                _owner = collection;
            }
        }
    }
}
