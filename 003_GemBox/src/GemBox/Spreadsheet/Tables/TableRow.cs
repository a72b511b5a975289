using System.Diagnostics;

namespace GemBox.Spreadsheet.Tables;

/// <summary>
///  Represents a row in the data part of a <see cref="Table" />.
/// </summary>
public sealed class TableRow
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly Table table;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] int index;
	internal TableRow(Table table) => this.table = table;

	/// <summary>
	///  Gets the table that owns a row.
	/// </summary>
	public Table Parent => table;

	/// <summary>
	///  Gets this row's index within the rows collection that owns it.
	/// </summary>
	public int Index => index;

	/// <summary>
	/// The index is stored rather than computed. The owning collection keeps it current, and
	/// DataRange uses it as the row offset.
	/// </summary>
	internal void SetIndex(int value) => index = value;

	/// <summary>
	///  Gets the cells in the row.
	/// </summary>
	public CellRange DataRange => Parent.DataRange.GetSubrangeRelative(Index, 0, Parent.Range.Width, 1);
}
