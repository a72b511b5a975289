namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Represents a row in a spreadsheet.
    /// </summary>
    public sealed partial class ExcelRow : ExcelColumnRowBase
    {
        /// <summary>
        /// Private view over this row's cells, bounded by the given start and end.
        /// </summary>
        private sealed class RowCellView : CellRange
        {
            /// <summary>
            /// Keeps the owning row so the view stays tied to it.
            /// </summary>
            public RowCellView(ExcelRow a, int b, int c) : base(b, c) => bfkj = a;
        }
    }
}
