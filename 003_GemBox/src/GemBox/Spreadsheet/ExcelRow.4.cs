using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.Reflection;
using GemBox.Spreadsheet.Charts;
using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.Tables;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a worksheet row.
	/// </summary>
	/// <remarks>
	/// <para>See <b><see href="T_GemBox_Spreadsheet_ExcelRow_Remarks1">Remarks</see></b> section of <see cref="ExcelRowCollection"/> class.</para>
	/// </remarks>
	public sealed partial class ExcelRow : ExcelColumnRowBase
	{
		#region Nested Types

		#region Item

		/// <summary>
		/// Cells are reached through the Item indexer of the collection.
		/// </summary>
		[DefaultMember("Item")]
		private sealed class RowCellCollection : CellCollectionBase
		{
			private ExcelRow row;

			#region Constructors

			/// <summary>
			/// Start and end bound the cells this collection covers; they go to the base class,
			/// which owns the range.
			/// </summary>
			public RowCellCollection(ExcelRow row, int start, int end) : base(start, end)
			{
				this.row = row;
			}

			#endregion
		}

		#endregion

		#endregion
	}
}
