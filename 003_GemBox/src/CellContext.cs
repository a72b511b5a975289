/*
 * Immutable value that carries a cell range, one row, one column and their integer indexes, so a
 * cell's location travels as one argument. The constructor takes the column before the two
 * indexes, rowIndex then columnIndex.
 */
using GemBox.Spreadsheet;

internal struct CellContext
{
	private readonly CellRange range;

	private readonly ExcelRow row;

	private readonly int rowIndex;

	private readonly int columnIndex;

	private readonly ExcelColumn column;

	public CellContext(CellRange range, ExcelRow row, ExcelColumn col, int rowIndex, int columnIndex)
	{
		this.range = range;
		this.row = row;
		column = col;
		this.rowIndex = rowIndex;
		this.columnIndex = columnIndex;
	}

	public CellRange Range()
	{
		return range;
	}

	public ExcelRow Row()
	{
		return row;
	}

	public ExcelColumn Column()
	{
		return column;
	}

	public int RowIndex()
	{
		return rowIndex;
	}

	public int ColumnIndex()
	{
		return columnIndex;
	}
}
