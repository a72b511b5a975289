/*
 * Nests in ExcelColumn a private cell collection built on the row collection base, which also
 * keeps a reference to its owning column.
 */
using System.Reflection;

using GemBox.Spreadsheet.Loading;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents an Excel column.
	/// </summary>
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		[DefaultMember("Item")]
		private sealed class OuterCellCollection : CellCollection.RowCollection
		{
			public OuterCellCollection(ExcelColumn column, int index0, int firstColumnCount)
				: base(index0, firstColumnCount)
			{
				// The column passed by the caller is kept; the base receives only the index
				// values.
				this.column = column;
			}
		}
	}
}
