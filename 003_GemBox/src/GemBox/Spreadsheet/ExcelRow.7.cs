/*
 * Builds the cell collection for one row over the given start-to-end range.
 */
namespace GemBox.Spreadsheet
{
    public sealed partial class ExcelRow : ExcelColumnRowBase
    {
        #region Nested Types

        private sealed partial class RowCellCollection : CellCollection
        {
            public RowCellCollection(ExcelRow row, int start, int end)
                : base(start, end) {
                // The base class keeps only the range, so the owning row is stored here.
                this.row = row;
            }

        }

        #endregion
    }
}
