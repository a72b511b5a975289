/*
 * A nested indexer passes a first and last column to its base and keeps the owning row in bebr.
 */
namespace GemBox.Spreadsheet
{
	public sealed partial class ExcelRow : ExcelColumnRowBase
	{
		private sealed class RowCellIndexer : CellIndexerBase
		{
			public RowCellIndexer(ExcelRow row, int firstColumn, int lastColumn)
				: base(firstColumn, lastColumn)
			{
				bebr = row;
			}
		}
	}
}
