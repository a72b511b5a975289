/*
 * Defines the worksheet column type, which nests a cell collection tied to one column and to the
 * first and last values it is given.
 */
namespace GemBox.Spreadsheet;
using System.Reflection;
/// <summary>
/// Represents a worksheet column.
/// </summary>
public sealed class ExcelColumn : ExcelColumnRowBase
{
	[DefaultMember("Item")]
	private sealed class ColumnCells : csu
	{
		public ColumnCells(ExcelColumn column, int first, int last)
			: base(first, last)
		{
			// The owning column is kept in the inherited bocs field once the base constructor has
			// received first and last.
			bocs = column;
		}
	}
}
