/// <summary>
/// Grid with row and column counts and a heu cell at each position.
/// </summary>
internal interface IGridSource : IGridBase
{
    int GetRowCount();
    int GetColumnCount();
    heu GetCell(int row, int column);
}
