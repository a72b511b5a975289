/*
 * Creates a column's cell collection over start and end indices and records the owning column.
 */
namespace GemBox.Spreadsheet
{
	public sealed partial class ExcelColumn : ExcelColumnRowBase
	{
		private sealed partial class ColumnCellCollection : CellRangeCollection
		{
			public ColumnCellCollection(GemBox.Spreadsheet.ExcelColumn column, int startIndex, int endIndex)
				: base(startIndex, endIndex) { parentColumn = column;
			}
		}
	}
}
