/// <summary>
/// Allocates a zeroed three-word flag array, a 4 by 8 grid filled with new ItemArray instances, and
/// four 17-slot ItemArray arrays whose slots start null. The getters return these live arrays.
/// </summary>
internal sealed class GridState
{
    private readonly uint[] flags;
    private readonly ItemArray[,] cells;
    private readonly ItemArray[][] levels;

    public GridState()
    {
        this.flags = new uint[3];
        this.cells = new ItemArray[4, 8];
        this.levels = new ItemArray[4][];
        for (int row = 0; row < 4; row++)
        {
            for (int column = 0; column < 8; column++)
            {
                this.GetCells()[row, column] = new ItemArray();
            }
        }
        for (int level = 0; level < 4; level++)
        {
            this.GetLevels()[level] = new ItemArray[17];
        }
    }

    public uint[] GetFlags()
    {
        return this.flags;
    }

    public ItemArray[,] GetCells()
    {
        return this.cells;
    }

    public ItemArray[][] GetLevels()
    {
        return this.levels;
    }
}
