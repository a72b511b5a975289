/*
 * Builds the row's item collection over a start index and count, and stores the owning row.
 */
#nullable disable
namespace GemBox.Spreadsheet;

public sealed partial class ExcelRow : ExcelColumnRowBase
{
	private sealed partial class RowCollection : ItemCollection
	{
		public RowCollection(ExcelRow row, int start, int count)
			: base(start, count)
		{
			this.row = row;
		}
	}
}
