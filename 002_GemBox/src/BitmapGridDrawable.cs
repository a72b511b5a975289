/*
 * Renders a boolean matrix as a grid of unit squares, each filled with one of two brushes
 * depending on whether its cell is set. The drawable's size in units equals the matrix dimensions,
 * so a matrix with 3 rows and 4 columns is 4 wide and 3 high. Draw walks the matrix row by row and
 * asks BrushAt for each square.
 */
using System;

internal sealed class BitmapGridDrawable : ImageBase {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int id;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int columns;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int rows;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly object dataKey;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool[,] cells;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Brush4 onBrush;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Brush4 offBrush;

    /// <summary>
    /// The matrix is indexed [row, column], so dimension 1 gives the column count and dimension 0
    /// the row count. A null matrix throws here, and the array is stored rather than copied.
    /// </summary>
    public BitmapGridDrawable(object dataKey, int id, bool[,] cells, Brush4 onBrush, Brush4 offBrush) {
        this.dataKey = dataKey;
        this.columns = cells.GetLength(1);
        this.rows = cells.GetLength(0);
        this.id = id;
        this.cells = cells;
        this.onBrush = onBrush;
        this.offBrush = offBrush;
    }

    #region Properties (Internal)

    public int GetId() => this.id;

    public int GetColumns() => this.columns;

    public int GetRows() => this.rows;

    #endregion

    #region Properties (Overridden)

    public override object DataKey => this.dataKey;

    public override bool IsDrawable => true;

    public override DoubleSize Size => new DoubleSize(this.GetColumns(), this.GetRows());

    #endregion

    #region Methods (Internal)

    public bool[,] GetCells() => this.cells;

    public Brush4 GetOnBrush() => this.onBrush;

    public Brush4 GetOffBrush() => this.offBrush;

    #endregion

    #region Methods (Overridden)

    /// <summary>
    /// Each cell becomes one 1-by-1 rectangle at (column, row) with no stroke; 2 rows by 3 columns
    /// give six rectangles, the last at (2, 1).
    /// </summary>
    public override void Draw(DrawingContext3 context) {
        for (int row = 0; row < this.GetRows(); ++row)
            for (int column = 0; column < this.GetColumns(); ++column)
                context.DrawRectangle(this.BrushAt(column, row), default(Stroke), new PreciseRect(column, row, 1d, 1d));
    }

    /// <summary>
    /// Grids compare equal when the base comparison passes and the id, column count and row count
    /// match; cell values and brushes are not compared.
    /// </summary>
    public override bool Equals(ImageBase other) {
        if (!base.Equals(other) || other is not BitmapGridDrawable grid)
            return false;
        return this.GetId() == grid.GetId() &&
            this.GetColumns() == grid.GetColumns() &&
            this.GetRows() == grid.GetRows();
    }

    /// <summary>
    /// Arguments come as (column, row) but the array is read as [row, column], so BrushAt(2, 1)
    /// reads cells[1, 2].
    /// </summary>
    public Brush4 BrushAt(int column, int row)
        => this.GetCells()[row, column] ? this.GetOnBrush() : this.GetOffBrush();

    public override string ToString(string format, IFormatProvider provider) =>
        string.Format(provider, ResourceStrings.ResolveString(1898210939), this.GetId(), this.GetColumns(), this.GetRows());

    #endregion
}
