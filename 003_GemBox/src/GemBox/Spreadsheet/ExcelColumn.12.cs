namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a column in a worksheet.
	/// </summary>
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		[System.Reflection.DefaultMember("Item")]
		private sealed class ColumnCellRange : rw
		{
			public ColumnCellRange(ExcelColumn column, int first, int last) : base(first, last)
			{
				// The range keeps its owning column in bdyc; first and last bounds go to the base.
				bdyc = column;
			}
		}
	}
}
