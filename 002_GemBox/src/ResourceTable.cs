/// <summary>
/// Holds three fixed-size stores that the constructor creates together: a three-element uint array,
/// a 4×8 grid with a new EncoderContextSet in every cell, and four jagged rows of 17 slots left at
/// default values. The getters hand out the live arrays, so callers change shared state directly.
/// </summary>
internal sealed class ResourceTable
{
    private readonly uint[] offsets;
    private readonly EncoderContextSet[,] cells;
    private readonly EncoderContextSet[][] rows;

    public ResourceTable()
    {
        this.offsets = new uint[3];
        this.cells = new EncoderContextSet[4, 8];
        this.rows = new EncoderContextSet[4][];
        for (var i = 0; i < 4; ++i)
            for (var j = 0; j < 8; ++j)
                GetCells()[i, j] = new EncoderContextSet();
        for (var i = 0; i < 4; ++i)
            GetRows()[i] = new EncoderContextSet[17];
    }

    public uint[] GetOffsets()
    {
        return offsets;
    }

    public EncoderContextSet[,] GetCells()
    {
        return cells;
    }

    public EncoderContextSet[][] GetRows()
    {
        return rows;
    }
}
