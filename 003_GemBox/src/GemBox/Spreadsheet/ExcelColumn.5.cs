/*
 * Defines a worksheet column type with a private nested cell range whose instances belong to one
 * column.
 */
namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a worksheet column.
	/// </summary>
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		[System.Reflection.DefaultMember("Item")]
		private sealed class ColumnCells : CellRangeBase
		{
			/// <summary>
			/// The index bounds go to the base range, and the owning column becomes Parent.
			/// </summary>
			public ColumnCells(ExcelColumn column, int firstIndex, int lastIndex) : base(firstIndex, lastIndex) { Parent = column; }
		}
	}
}
