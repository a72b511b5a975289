using System.Runtime.CompilerServices;
using GemBox.Spreadsheet.Charts;


namespace GemBox.Spreadsheet
{
    /// <summary>Represents a collection of <see cref="ExcelCell"/> objects within a worksheet that have the same index as the column.</summary>
    public sealed class ExcelColumn : ExcelColumnRowBase
	{
		/// <summary>
		/// A cell range spanning firstRow to lastRow that is bound to one column.
		/// </summary>
		sealed class ColumnCellRange : axd
		{
            public ColumnCellRange(ExcelColumn column, int firstRow, int lastRow)
                : base(firstRow, lastRow)
			{
				// Binds the range to its column so it refers to that column's cells.
				bdrg = column;
			}
		}
    }
}
