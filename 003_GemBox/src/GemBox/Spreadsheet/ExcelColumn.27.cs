/*
 * Builds a column's cell collection over a given index range, linked back to its owning column.
 */
namespace GemBox.Spreadsheet
{
	public sealed partial class ExcelColumn : ExcelColumnRowBase
	{
		private sealed partial class ColumnCellCollection : CellCollection
		{
			public ColumnCellCollection(ExcelColumn owner, int firstIndex, int lastIndex)
				: base(firstIndex, lastIndex)
			{
				column = owner;
			}
		}
	}
}
