/*
 * Nests a cell-range type in ExcelColumn that passes its first and last bounds to the base type
 * and stores the owning column in bdut.
 */
namespace GemBox.Spreadsheet
{
	public sealed class ExcelColumn : global::GemBox.Spreadsheet.ExcelColumnRowBase
	{
		[global::System.Reflection.DefaultMember("Item")]
		private sealed class ColumnCellRange : global::GemBox.Spreadsheet.chl
		{
			public ColumnCellRange(global::GemBox.Spreadsheet.ExcelColumn column, int first, int last) : base(first, last)
			{
				bdut = column;
			}
		}
	}
}
