namespace GemBox.Spreadsheet
{
	/// <summary>
	/// A column in Excel spreadsheet.
	/// </summary>
	/// <seealso cref="ExcelColumnCollection"/>
	/// <seealso cref="ExcelColumnRowBase"/>
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
        /// <summary>
        /// Marks Item as the default member, which late-bound and reflection callers use as the
        /// indexer.
        /// </summary>
        [System.Reflection.DefaultMemberAttribute("Item")]
        private sealed class ColumnCellRange : CellRangeBase
        {
            /// <summary>
            /// The base constructor receives the index bounds. The owning column is assigned
            /// afterwards.
            /// </summary>
            public ColumnCellRange(ExcelColumn column, int firstIndex, int lastIndex) : base (firstIndex, lastIndex) {
                owner = column;
            }
        }
    }
}
