/// <summary>
/// Paints a two-dimensional bool array as an image in which every cell becomes a 1×1 rectangle
/// filled with one of two colors. The constructor reads the width from the array's second dimension
/// and the height from its first, so cells are addressed [y, x]. Draw visits every cell and asks
/// GetBrush for its color. Equals and ToString use the stored depth and dimensions, not the cell
/// contents.
/// </summary>
internal sealed class BoolGridDrawable : ImageSource2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int depth;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int width;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int height;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly object dataKey;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool[,] cells;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorValue2 trueBrush;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorValue2 falseBrush;

    public BoolGridDrawable(object key, int depthValue, bool[,] grid, ColorValue2 onBrush, ColorValue2 offBrush)
    {
        dataKey = key;
        // For new bool[3, 5] this gives width 5 and height 3. The array reference itself is
        // stored, so later changes to it appear in Draw.
        width = grid.GetLength(1);
        height = grid.GetLength(0);
        depth = depthValue;
        cells = grid;
        trueBrush = onBrush;
        falseBrush = offBrush;
    }

    public int Depth()
    {
        return depth;
    }

    public int Width()
    {
        return width;
    }

    public int Height()
    {
        return height;
    }

    public override object DataKey
    {
        get
        {
            return dataKey;
        }
    }

    public override bool IsDrawable
    {
        get
        {
            return true;
        }
    }

    public override SizeD Size
    {
        get
        {
            return new SizeD(Width(), Height());
        }
    }

    public bool[,] GetCells()
    {
        return cells;
    }

    public ColorValue2 GetTrueBrush()
    {
        return trueBrush;
    }

    public ColorValue2 GetFalseBrush()
    {
        return falseBrush;
    }

    public override void Draw(DrawingContextBase context)
    {
        // The outer variable walks y over the height and the inner one walks x over the width, so
        // each rectangle lands at (x, y) with the brush chosen from cells[y, x].
        for (int column = 0; column < this.Height(); column++)
        {
            for (int row = 0; row < this.Width(); row++)
            {
                context.DrawRectangle(this.GetBrush(row, column), default(Pen2), new Bounds(row, column, 1, 1));
            }
        }
    }

    public override bool Equals(ImageSource2 other)
    {
        // Beyond base equality only depth, width and height are compared. Two grids of the same
        // size with different cells or brushes are therefore equal when the base check passes.
        if (!base.Equals(other) || !(other is BoolGridDrawable elem))
            return false;

        return this.Depth() == elem.Depth() &&
               this.Width() == elem.Width() &&
               this.Height() == elem.Height();
    }

    public ColorValue2 GetBrush(int x, int y)
    {
        // An x or y outside the grid makes this array access throw IndexOutOfRangeException.
        if (!this.GetCells()[y, x])
            return this.GetFalseBrush();

        return this.GetTrueBrush();
    }

    public override string ToString(string format, System.IFormatProvider provider)
    {
        return string.Format(provider, "Count: {0}, Height: {1}, Width: {2}", this.Depth(), this.Width(), this.Height());
    }
}
