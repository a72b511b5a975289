/*
 * Keeps a hidden, obsolete enum for row-or-column formatting precedence; its message says a cell
 * now takes whichever row or column formatting was set last.
 */
using System;
using System.ComponentModel;

namespace GemBox.Spreadsheet
{
	[Obsolete("This enumeration is not relevant anymore. Cell will use formatting which was last set, just like MS Excel. For example, if you set column formatting, then all cells from that column will use that formatting. If you later set row formatting, then all cells from that row will use that formatting (including cells contained in the previously formatted column). This enumeration is obsolete and will be removed in a future version. For more info, see https://docs.example/spreadsheet/help/html/Obsolete_Members.htm#RowColumnResolutionMethod.")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum RowColumnResolutionMethod
	{
		/// <summary>
		/// RowOverColumn is 0, so an unset value of this type reads as RowOverColumn.
		/// </summary>
		RowOverColumn = 0,
		ColumnOverRow = 1,
	}
}
