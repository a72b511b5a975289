/*
 * Builds the column's item collection over a start index and count, and stores the owning column
 * in a field.
 */
#nullable disable
namespace GemBox.Spreadsheet;

public sealed partial class ExcelColumn : ExcelColumnRowBase
{
	private sealed partial class ColumnCollection : ItemCollection
	{
		public ColumnCollection(ExcelColumn column, int start, int count)
			: base(start, count)
		{
			this.column = column;
		}
	}
}
