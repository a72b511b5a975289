namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a column in a worksheet (<see cref="ExcelWorksheet"/>).
	/// </summary>
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		[System.Reflection.DefaultMember("Item")]
		private sealed class BoundsEnumerable : Number
		{
			/// <summary>
			/// Covers the columns from firstIndex to lastIndex of the given column's worksheet.
			/// </summary>
			public BoundsEnumerable(ExcelColumn column, int firstIndex, int lastIndex) : base(firstIndex, lastIndex)
			{
				Owner = column;
			}
		}
	}
}
