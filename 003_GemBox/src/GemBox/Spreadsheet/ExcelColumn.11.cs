/*
 * Declares ExcelColumn with a private nested ColumnItem that passes index and code to eza and
 * records its column.
 */
using System.Reflection;
using ns2385;

namespace GemBox.Spreadsheet;

public sealed class ExcelColumn : ExcelColumnRowBase
{
	[DefaultMember("Item")]
	private sealed class ColumnItem : eza
	{
		public ColumnItem(ExcelColumn column, int index, int code)
			: base(index, code)
		{
			bnqh = column;
		}
	}
}
