/*
 * Adapts one worksheet column or row to the cell-target interface used for styling. Styles come
 * from the workbook that owns its worksheet, and the filterable range is the column or row object
 * itself.
 */
using GemBox.Spreadsheet;

using CellRange = GemBox.Spreadsheet.CellRange;
using ExcelColumnRowBase = GemBox.Spreadsheet.ExcelColumnRowBase;
using IndividualBorder = GemBox.Spreadsheet.IndividualBorder;

/// <summary>
/// Represents a wrapper for a column or row.
/// </summary>
internal sealed class ColumnRowStyleInfo
	: ICellTarget
{
	private readonly ExcelColumnRowBase columnRowBase;

	public ColumnRowStyleInfo(ExcelColumnRowBase columnRowBase)
	{
		this.columnRowBase = columnRowBase;
	}

	#region ICellTarget members

	protected override CellStyleCollection GetStyles()
	{
		return this.columnRowBase.GetWorksheet().Parent.Styles;
	}

	protected override IFilterState<StyleOverrides> GetRange()
	{
		return this.columnRowBase;
	}

	protected override StyleAccessor GetCells()
	{
		var range = this.columnRowBase.Cells;
		// If a merged range contains the column's or row's cells, styles are read through that
		// merged range; otherwise they are read through the cells themselves.
		return (this.columnRowBase.GetWorksheet().GetMergedRanges().FindContaining(range) ?? range).GetStyleAccessor();
	}

	protected override ICellTarget GetBorderSource(IndividualBorder border)
	{
		var neighbourColumnRowBase = this.columnRowBase.GetNeighbour(border);
		// With no neighbour on that side the caller gets null instead of a cell target.
		if(neighbourColumnRowBase == null)
			return null;

		return neighbourColumnRowBase.GetCellTarget();
	}
	#endregion

}
