
internal interface IGridMatrix : IRange, Expression, ICellPosition, IIndexRange
{
    int GetRowCount();

    int GetColumnCount();

    int GetSheetCount();

    int GetCellCount();

    bool IsCellSet(int row, int column);

    bool IsRowSet(int row);

    bool IsColumnSet(int column);

    Expression GetRow(int index, int sheetIndex);

    Expression GetColumn(int index, int sheetIndex);

    IGridMatrix GetSubMatrix(int firstRow, int firstColumn, int lastRow, int lastColumn);
}
