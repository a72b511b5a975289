/// <summary>
/// Value key for a row and column pair, hashed as row * 17 + column (row 2, column 3 gives 37) and
/// compared field by field.
/// </summary>
internal sealed class GridKey
{
    private int row;
    private int column;

    public GridKey(int row, int column)
    {
        this.row = row;
        this.column = column;
    }

    public override int GetHashCode()
    {
        return this.row * 17 + this.column;
    }

    public override bool Equals(object obj)
    {
        GridKey other = (GridKey) obj;
        return this.row == other.row && this.column == other.column;
    }
}
