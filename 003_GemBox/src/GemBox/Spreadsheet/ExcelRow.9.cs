/*
 * Creates a row's cell collection over start and end indices and records the owning row.
 */
namespace GemBox.Spreadsheet
{
	public sealed partial class ExcelRow : ExcelColumnRowBase
	{
		private sealed partial class RowCellCollection : CellRangeCollection
		{
			public RowCellCollection(GemBox.Spreadsheet.ExcelRow row, int startIndex, int endIndex)
				: base(startIndex, endIndex) { parentRow = row;
			}
		}
	}
}
