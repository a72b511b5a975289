/*
 * Models one worksheet column, passing its worksheet and both indexes to the shared column/row
 * base. A private nested cell collection keeps a reference back to the column that owns it.
 */
using System.Reflection;

using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Charts.Internal;
using GemBox.Spreadsheet.Drawing.Internal;
using GemBox.Spreadsheet.Internal;
using GemBox.Spreadsheet.Tables;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies a collection of cells from a worksheet grouped by columns.
	/// </summary>
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		#region Constructors and destructors

		internal ExcelColumn(ExcelWorksheet ws, int index, int internalIndex) : base(ws, index, internalIndex) { }
		#endregion

		#region Nested types

		[DefaultMember("Item")]
		private sealed class ColumnCells : CellCollectionBase
		{
			/// <summary>
			/// The index and internalIndex go to the base collection unchanged.
			/// </summary>
			public ColumnCells(ExcelColumn column, int index, int internalIndex) : base(index, internalIndex)
			{
				// Records the owning column as this collection's parent.
				parent = column;
			}
		}
		#endregion
	}
}
