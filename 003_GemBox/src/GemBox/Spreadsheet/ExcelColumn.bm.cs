namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Represents a column in the spreadsheet document.
    /// </summary>
    public sealed partial class ExcelColumn : ExcelColumnRowBase
    {
        private sealed partial class ColumnView : IndexRange
        {
            /// <summary>
            /// Covers the column indexes from start to end and keeps the owning column.
            /// </summary>
            public ColumnView(ExcelColumn outer, int startColumnIndex, int endColumnIndex)
                : base(startColumnIndex, endColumnIndex)
            {
                this.thf = outer;
            }
        }
    }
}
