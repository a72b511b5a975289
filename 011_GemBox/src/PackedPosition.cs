internal struct PackedPosition
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int cellIndex;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint flags;

    public readonly int GetCellIndex()
    {
        return cellIndex;
    }

    public void SetCellIndex(int value)
    {
        cellIndex = value;
    }

    public readonly uint GetFlags()
    {
        return flags;
    }

    public void SetFlags(uint value)
    {
        flags = value;
    }
}
