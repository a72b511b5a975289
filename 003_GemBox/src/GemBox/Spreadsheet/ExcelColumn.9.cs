/*
 * Defines the worksheet column type, with a private nested cell range that stays linked to the
 * column it was created for.
 */
using GemBox.Spreadsheet.Styles;
using GemBox.Spreadsheet.Tables;

namespace GemBox.Spreadsheet
{
	#region ExcelColumn

	/// <summary>
	/// Represents a column in a worksheet.
	/// </summary>
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		#region ColumnCellRange

		[System.Reflection.DefaultMember("Item")]
		sealed private class ColumnCellRange : CellRangeBase
		{
			/// <summary>
			/// The first and last indices go to the base range constructor, and this constructor
			/// adds only the link back to the column.
			/// </summary>
			public ColumnCellRange(ExcelColumn column, int firstIndex, int lastIndex) : base(firstIndex, lastIndex)
			{
				this.column = column;
			}
		}

		#endregion // ColumnCellRange
	}
	#endregion
}
