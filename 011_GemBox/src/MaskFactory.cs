/// <summary>
/// Builds MaskedValue wrappers that pair a value with a background using one of seven fixed boolean
/// grids. Each grid has an overload that takes a background and one that uses IValue.Empty instead.
/// The grids are built once in the static constructor, and the same array instances are passed to
/// every wrapper made from them.
/// </summary>
internal static class MaskFactory
{

    private static readonly bool[,] diagonalMask;
    private static readonly bool[,] sparseMask;
    private static readonly bool[,] columnMask;
    private static readonly bool[,] bottomMask;
    private static readonly bool[,] rowMask;
    private static readonly bool[,] antiDiagonalMask;
    private static readonly bool[,] identityMask;

    static MaskFactory()
    {
        // Only cells (0,0) and (2,2) are set; every other cell of the new 4x4 array stays false.
        bool[,] diagonal = new bool[4, 4];
        diagonal[0, 0] = true;
        diagonal[2, 2] = true;
        diagonalMask = diagonal;
        // Rows 0 and 2 mark column 0, and rows 1 and 3 mark column 2.
        sparseMask = new bool[4, 4] { { true, false, false, false }, { false, false, true, false }, { true, false, false, false }, { false, false, true, false } };
        // Column grids are 4x1. This one marks row 1, while the bottom grid below marks row 3.
        bool[,] column = new bool[4, 1];
        column[1, 0] = true;
        columnMask = column;
        bool[,] bottom = new bool[4, 1];
        bottom[3, 0] = true;
        bottomMask = bottom;
        // A 1x4 grid with only column 1 set.
        bool[,] row = new bool[1, 4];
        row[0, 1] = true;
        rowMask = row;
        // True cells run from the top-right corner to the bottom-left.
        antiDiagonalMask = new bool[4, 4] { { false, false, false, true }, { false, false, true, false }, { false, true, false, false }, { true, false, false, false } };
        // True cells lie on the main diagonal, top-left to bottom-right.
        identityMask = new bool[4, 4] { { true, false, false, false }, { false, true, false, false }, { false, false, true, false }, { false, false, false, true } };
    }

    /// <summary>
    /// Wraps the value in a ValueSourceAdapter, with no mask involved.
    /// </summary>
    public static ValueSourceAdapter CreateReader(IValue value)
    {
        return new ValueSourceAdapter(value);
    }

    public static MaskedValue CreateDiagonal(IValue value)
    {
        return new MaskedValue(value, IValue.Empty, diagonalMask);
    }

    public static MaskedValue CreateDiagonal(IValue value, IValue background)
    {
        return new MaskedValue(value, background, diagonalMask);
    }

    public static MaskedValue CreateSparse(IValue value)
    {
        return new MaskedValue(value, IValue.Empty, sparseMask);
    }

    public static MaskedValue CreateSparse(IValue value, IValue background)
    {
        return new MaskedValue(value, background, sparseMask);
    }

    public static MaskedValue CreateColumn(IValue value)
    {
        return new MaskedValue(value, IValue.Empty, columnMask);
    }

    public static MaskedValue CreateColumn(IValue value, IValue background)
    {
        return new MaskedValue(value, background, columnMask);
    }

    public static MaskedValue CreateBottom(IValue value)
    {
        return new MaskedValue(value, IValue.Empty, bottomMask);
    }

    public static MaskedValue CreateBottom(IValue value, IValue background)
    {
        return new MaskedValue(value, background, bottomMask);
    }

    public static MaskedValue CreateRow(IValue value)
    {
        return new MaskedValue(value, IValue.Empty, rowMask);
    }

    public static MaskedValue CreateRow(IValue value, IValue background)
    {
        return new MaskedValue(value, background, rowMask);
    }

    public static MaskedValue CreateAntiDiagonal(IValue value)
    {
        return new MaskedValue(value, IValue.Empty, antiDiagonalMask);
    }

    public static MaskedValue CreateAntiDiagonal(IValue value, IValue background)
    {
        return new MaskedValue(value, background, antiDiagonalMask);
    }

    public static MaskedValue CreateIdentity(IValue value)
    {
        return new MaskedValue(value, IValue.Empty, identityMask);
    }

    public static MaskedValue CreateIdentity(IValue value, IValue background)
    {
        return new MaskedValue(value, background, identityMask);
    }

}
