/// <summary>
/// Fixed-size pattern of unit cells in which a boolean grid picks one of two brushes per cell. Its
/// size in cell units is the column count by the row count. Draw emits one 1-by-1 rectangle per
/// cell with a default pen, looking up the brush for each cell through GetBrushAt. Equality adds
/// z-index and dimension checks on top of base equality.
/// </summary>
internal sealed class TileGrid : PatternBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int zIndex;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int columns;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int rows;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly object owner;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool[,] cells;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PaletteEntry trueBrush;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PaletteEntry falseBrush;

    public TileGrid(object owner, int zIndex, bool[,] cells, PaletteEntry trueBrush, PaletteEntry falseBrush)
    {
        this.owner = owner;
        // The array is indexed [row, column], so dimension 1 is columns and dimension 0 is rows.
        // Example: a bool[3, 5] gives 3 rows and 5 columns.
        columns = cells.GetLength(1);
        rows = cells.GetLength(0);
        this.zIndex = zIndex;
        // The array is kept by reference and GetCells returns that same array, so later changes to
        // it change what Draw paints.
        this.cells = cells;
        this.trueBrush = trueBrush;
        this.falseBrush = falseBrush;
    }

    public int GetZIndex()
    {
        return zIndex;
    }

    public int GetColumns() 
    {
        return columns;
    }

    public int GetRows() 
    {
        return rows;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetOwner() 
    {
        return owner;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool HasFixedSize() 
    {
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override DoubleSize GetSize() 
    {
        return new DoubleSize((double)GetColumns(), (double)GetRows());
    }

    public bool[,] GetCells() 
    {
        return cells;
    }

    public PaletteEntry GetTrueBrush() 
    {
        return trueBrush;
    }

    public PaletteEntry GetFalseBrush() 
    {
        return falseBrush;
    }

    public override void Draw(DrawingContext2 context)
    {
        for (int row = 0; row < GetRows(); row++)
        {
            for (int column = 0; column < GetColumns(); column++)
            {
                // Cells sit one unit apart. Example: column 2, row 1 covers x from 2 to 3 and y
                // from 1 to 2.
                context.DrawRectangle(GetBrushAt(column, row), default(Pen2), new Bounds((double)column, (double)row, 1d, 1d));
            }
        }
    }

    public override bool Equals(PatternBase other)
    {
        TileGrid grid;

        if (base.Equals(other) && (grid = other as TileGrid) != null)
        {
            // Cell values and brushes are not compared, so two grids of equal size and z-index
            // with different patterns count as equal when the base check agrees.
            return GetZIndex() == grid.GetZIndex() && GetColumns() == grid.GetColumns() && GetRows() == grid.GetRows();
        }

        return false;
    }

    public PaletteEntry GetBrushAt(int column, int row) 
    {
        // Arguments arrive as (column, row) but the array is read as [row, column], matching the
        // constructor's dimension mapping.
        if (!GetCells()[row, column])
        {
            return GetFalseBrush();
        }

        return GetTrueBrush();
    }

    public override string ToString(string format, System.IFormatProvider formatProvider) 
    {
        // The resource format receives z-index, columns and rows as arguments 0, 1 and 2.
        return string.Format(formatProvider, StringResources.GetString(1104269412), (object)GetZIndex(), (object)GetColumns(), (object)GetRows());
    }
}
