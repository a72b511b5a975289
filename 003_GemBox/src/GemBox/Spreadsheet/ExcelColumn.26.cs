using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.Tables;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a worksheet column.
	/// </summary>
	/// <remarks>
	/// <para>See <b><see href="T_GemBox_Spreadsheet_ExcelColumn_Remarks1">Remarks</see></b> section of <see cref="ExcelColumnCollection"/> class.</para>
	/// </remarks>
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		#region Nested Types

		#region Item

		/// <summary>
		/// Cells are reached through the Item indexer of the collection.
		/// </summary>
		[DefaultMember("Item")]
		private sealed class ColumnCellCollection : CellCollectionBase
		{
			private ExcelColumn column;

			#region Constructors

			/// <summary>
			/// Start and end bound the cells this collection covers; they go to the base class,
			/// which owns the range.
			/// </summary>
			public ColumnCellCollection(ExcelColumn column, int start, int end) : base(start, end)
			{
				this.column = column;
			}

			#endregion
		}

		#endregion

		#endregion
	}
}
