namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents an Excel worksheet column.
	/// </summary>
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		private sealed class ColumnCellRange : CellRangeBase
		{
			/// <summary>
			/// The range spans this column's cells from minIndex to maxIndex, with the column as
			/// owner.
			/// </summary>
			public ColumnCellRange(ExcelColumn column, int minIndex, int maxIndex) : base(minIndex, maxIndex)
			{
				owner = column;
			}
		}
	}
}
