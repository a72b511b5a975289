/*
 * Nests a private indexed getter in ExcelColumn that passes an index and count to its base and
 * keeps the given column.
 */
namespace GemBox.Spreadsheet
{
	using System.Reflection;

	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		[DefaultMember("Item")]
		private sealed class ColumnIndexer : IndexedGetter
		{
			public ColumnIndexer(ExcelColumn columns, int index, int count)
				: base(index, count)
			{
				this.columns = columns;
			}
		}
	}
}
