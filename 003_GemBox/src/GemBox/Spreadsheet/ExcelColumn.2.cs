using System.Reflection;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.Utilities;

namespace GemBox.Spreadsheet;

/// <summary>
/// Represents a column in a <see cref="T:GemBox.Spreadsheet.ExcelWorksheet">worksheet</see>.
/// <para>Learn more about Excel columns <a href="https://support.office.com/article/c7c59387-c3f6-4f43-a9e2-c0c37c90079e"> here</a>.</para>
/// </summary>
public sealed class ExcelColumn : ExcelColumnRowBase
{
	[DefaultMember("Item")]
	private sealed class ColumnCellRange : fmv
	{
		/// <summary>
		/// The first and last bounds go to the base range, and cbty keeps the column that owns this
		/// range.
		/// </summary>
		public ColumnCellRange(ExcelColumn column, int first, int last)
			: base(first, last)
		{
			cbty = column;
		}
	}
}
