using System.Reflection;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a column in a worksheet.
	/// </summary>
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		[DefaultMember("Item")]
		private sealed class ColumnCells : hng
		{
			public ColumnCells(ExcelColumn this_, int column, int columnObjectIndex) : base(column, columnObjectIndex)
			{
				// The owning column is stored so the cell collection can reach back to the column
				// it belongs to.
				this.beix = this_;
			}
		}
	}
}
