using System.Reflection;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents an Excel column in a Microsoft Excel worksheet.
	/// </summary>
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		#region Nested type: Items

		/// <summary>
		/// Provides enumerable access to contained cells.
		/// </summary>
		[DefaultMemberAttribute("Item")]
		private sealed class Items : CollectionBase
		{
			private ExcelColumn Column;

			/// <summary>
			/// Initializes an instance;
			/// </summary>
			public Items(ExcelColumn column, int firstRow, int lastRow) : base(firstRow, lastRow)
			{
				this.Column = column;
			}
		}

		#endregion
	}
}
