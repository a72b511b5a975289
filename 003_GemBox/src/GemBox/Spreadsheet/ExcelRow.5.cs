/*
 * Builds a row's cell collection over a given index range, storing the owning row.
 */
namespace GemBox.Spreadsheet
{
	public sealed partial class ExcelRow : ExcelColumnRowBase
	{
		private sealed partial class RowCellCollection : CellCollection
		{
			public RowCellCollection(ExcelRow owner, int firstIndex, int lastIndex)
				: base(firstIndex, lastIndex)
			{
				row = owner;
			}
		}
	}
}
