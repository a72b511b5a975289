/*
 * Builds the cell collection for one column over the given start-to-end range.
 */
namespace GemBox.Spreadsheet
{
    public sealed partial class ExcelColumn : ExcelColumnRowBase
    {
        #region Nested Types

        private sealed partial class ColumnCellCollection : CellCollection
        {
            public ColumnCellCollection(ExcelColumn column, int start, int end)
                : base(start, end) {
                // The base constructor receives only the range, so the owning column has to be
                // stored here.
                this.column = column;
            }


        }

        #endregion

    }
}
