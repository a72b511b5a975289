namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Represents a row in the spreadsheet document.
    /// </summary>
    public sealed partial class ExcelRow : ExcelColumnRowBase
    {
        private sealed partial class RowView : IndexRange
        {
            /// <summary>
            /// Covers the row indexes from start to end and keeps the owning row.
            /// </summary>
            public RowView(ExcelRow outer, int startRowIndex, int endRowIndex)
                : base(startRowIndex, endRowIndex)
            {
                this.tte = outer;
            }
        }
    }
}
