/*
 * Nested cell collection for a row: it passes first and last to the base constructor, then stores
 * the row in bego.
 */
namespace GemBox.Spreadsheet
{
	public sealed class ExcelRow : ExcelColumnRowBase
	{
		private sealed class ExcelRowCells : ExcelCellsBase
		{
			public ExcelRowCells(ExcelRow row, int first, int last)
				: base(first, last)
			{
				bego = row;
			}
		}
	}
}
