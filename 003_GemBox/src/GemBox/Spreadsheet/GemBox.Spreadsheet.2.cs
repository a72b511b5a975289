// ReSharper disable once CheckNamespace
namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a <b>Row</b> in an Excel worksheet.
	/// </summary>
	public sealed class ExcelRow : ExcelColumnRowBase
	{
		/// <summary>
		/// Lets the cells span be indexed by the Item member, like cells[index].
		/// </summary>
		[System.Reflection.DefaultMemberAttribute("Item")]
		private sealed class RowCells : bvr
		{
			/// <summary>
			/// Covers the cells from start to end of the given row; the base class takes the
			/// bounds.
			/// </summary>
			public RowCells(ExcelRow row, int start, int end) : base(start, end)
			{
				bbxr = row;
			}
		}
	}
}
