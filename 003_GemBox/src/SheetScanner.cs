/*
 * Walks a rectangular range of a sheet row by row, column by column, handing each existing cell
 * and its position to a CellSink. Missing rows and cells are skipped, and blank cells too unless
 * SetIncludeBlankCells(true) is called before VisitCells.
 */
using External.NPOI.SS.UserModel;

internal sealed class SheetScanner
{
	private RowSource sheet;

	private RangeAddress cellRange;

	private bool includeBlankCells;

	public SheetScanner(RowSource sheet, RangeAddress cellRange)
	{
		this.sheet = sheet;
		this.cellRange = cellRange;
		includeBlankCells = false;
	}

	public bool GetIncludeBlankCells()
	{
		return includeBlankCells;
	}

	public void SetIncludeBlankCells(bool value)
	{
		includeBlankCells = value;
	}

	public void VisitCells(CellSink sink)
	{
		int firstRow = cellRange.ayed();
		int lastRow = cellRange.ayeh();
		int firstColumn = cellRange.ayeb();
		int lastColumn = cellRange.ayef();
		int columnCount = lastColumn - firstColumn + 1;

		// One position object is reused and mutated for every sink call, so a sink that keeps it
		// sees later values.
		var position = new CellPosition();
		IRow  row  = null;
		ICell cell = null;

		for (position.RowIndex = firstRow; position.RowIndex <= lastRow; position.RowIndex++)
		{
			row = sheet.GetRow(position.RowIndex);
			if (row != null)
			{
				for (position.ColumnIndex = firstColumn; position.ColumnIndex <= lastColumn; position.ColumnIndex++)
				{
					cell = row.GetCell(position.ColumnIndex);
					if (cell != null)
					{
						if (IsBlank(cell) && !includeBlankCells)
							continue;

						// CellIndex is 1-based and row-major over the whole range, counting
						// skipped cells: first row 5, columns 2..4, cell at row 6 column 3 gives
						// 1*3 + 2 = 5; the long cast keeps the product from overflowing.
						position.CellIndex = (long) (position.RowIndex - firstRow) * columnCount + (position.ColumnIndex - firstColumn + 1);
						sink.__n74249695df46f83fb898f539(cell, position);
					}
				}
			}
		}
	}

	private bool IsBlank(ICell cell)
	{
		return (cell.CellType == CellType.Blank);
	}

	private sealed class CellPosition : IFrameInfo
	{
		public long CellIndex;

		public int RowIndex;

		public int ColumnIndex;

		public long GetCellIndex()
		{
			return CellIndex;
		}

		public int GetRowIndex()
		{
			return RowIndex;
		}

		public int __nf283bb1e77ac21ecaa0d676e()
		{
			return ColumnIndex;
		}
	}
}
