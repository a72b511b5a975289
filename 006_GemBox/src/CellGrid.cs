/// <summary>
/// A grid whose cells, obtained from GridBase.GetCell, each hold a BlockAccessorBase[][]: entry 0
/// is the top array and entry 1 the bottom array. The accessors read and test those arrays per
/// cell. ToString walks every row and column to build a text dump of both arrays.
/// </summary>
internal sealed class CellGrid : GridBase
{
    public CellGrid(int z, int y, byte x)
        : base(z, y, x)
    {
    }
    public int GetTopCellValue(int nRow, int nCol)
    {
        // Returns Length() of the first top accessor, so the cell's top array must not be empty.
        return ((BlockAccessorBase[][])GetCell(nRow, nCol))[0][0].Length();
    }
    public BlockAccessorBase[] GetTopCells(int nRow, int nCol)
    {
        return ((BlockAccessorBase[][])GetCell(nRow, nCol))[0];
    }
    public BlockAccessorBase[] GetBottomCells(int nRow, int nCol)
    {
        return ((BlockAccessorBase[][])GetCell(nRow, nCol))[1];
    }
    public override string ToString()
    {
        string text = string.Empty;
        text = text + ResourceStrings.GetString(-1865213873) + this.RowCount + ResourceStrings.GetString(-1865213775) + this.ColumnCount + ResourceStrings.GetString(-1865213789);
        for (int row = 0; row < this.RowCount; row++)
        {
            for (int col = 0; col < this.ColumnCount; col++)
            {
                BlockAccessorBase[][] array = (BlockAccessorBase[][])GetCell(row, col);
                text = text + ResourceStrings.GetString(-1865213782) + row + ResourceStrings.GetString(-1865213808) + col + ResourceStrings.GetString(-1865185165);
                text += ResourceStrings.GetString(-1865213818);
                for (int i = 0; i < array[0].Length; i++)
                {
                    text = text + ResourceStrings.GetString(-1865220374) + array[0][i];
                }
                text += ResourceStrings.GetString(-1865213812);
                for (int j = 0; j < array[1].Length; j++)
                {
                    text = text + ResourceStrings.GetString(-1865220374) + array[1][j];
                }
                text += ResourceStrings.GetString(-1865241361);
            }
        }
        return text;
    }
    public bool IsCellEmpty(int nRow, int nCol)
    {
        BlockAccessorBase[] array = this.GetTopCells(nRow, nCol);
        BlockAccessorBase[] array2 = this.GetBottomCells(nRow, nCol);
        // Scans top and bottom pairs from the last index down and returns false on the first
        // accessor whose IsSorted is false. An empty top array gives true, and the bottom array
        // must be at least as long as the top one.
        for (int i = array.Length - 1; i >= 0; i--)
        {
            if (!array[i].IsSorted() || !array2[i].IsSorted())
            {
                return false;
            }
        }
        return true;
    }
}
