/// <summary>
/// Builds brush processors that pair a brush with a fixed boolean pattern held in a static array.
/// Each Create method hands one of those arrays to MaskedProcessor, and single-brush overloads fill
/// the second slot with Brush2.Empty.
/// </summary>
internal static class MaskFactory
{
    /// <summary>
    /// Four by four, true only at [0,0] and [2,2]; this same array instance goes to every processor
    /// built from it, as with the other masks.
    /// </summary>
    private static readonly bool[,] diagonalMask = { { true, false, false, false }, { false, false, false, false }, { false, false, true, false }, { false, false, false, false } };
    /// <summary>
    /// True at column 0 in rows 0 and 2 and at column 2 in rows 1 and 3.
    /// </summary>
    private static readonly bool[,] alternatingMask = { { true, false, false, false }, { false, false, true, false }, { true, false, false, false }, { false, false, true, false } };
    /// <summary>
    /// Four rows of one column, true only in row 1; columnThreeMask below has the same shape and is
    /// true only in row 3.
    /// </summary>
    private static readonly bool[,] columnOneMask = { { false }, { true }, { false }, { false } };
    private static readonly bool[,] columnThreeMask = { { false }, { false }, { false }, { true } };
    /// <summary>
    /// A single row of four, true only at column 1.
    /// </summary>
    private static readonly bool[,] rowOneMask = { { false, true, false, false } };
    /// <summary>
    /// True on the anti-diagonal: [0,3], [1,2], [2,1] and [3,0].
    /// </summary>
    private static readonly bool[,] reverseDiagonalMask = { { false, false, false, true }, { false, false, true, false }, { false, true, false, false }, { true, false, false, false } };
    /// <summary>
    /// True on the main diagonal, so each row and each column has exactly one set cell.
    /// </summary>
    private static readonly bool[,] identityMask = { { true, false, false, false }, { false, true, false, false }, { false, false, true, false }, { false, false, false, true } };

    /// <summary>
    /// Returns a plain BrushWrapper with no mask at all.
    /// </summary>
    public static BrushWrapper CreateBase(Brush2 a)
    {
        return new BrushWrapper(a);
    }

    public static MaskedProcessor CreateDiagonal(Brush2 a)
    {
        return new MaskedProcessor(a, Brush2.Empty, diagonalMask);
    }

    public static MaskedProcessor CreateDiagonal(Brush2 a, Brush2 b)
    {
        return new MaskedProcessor(a, b, diagonalMask);
    }

    public static MaskedProcessor CreateAlternating(Brush2 a)
    {
        return new MaskedProcessor(a, Brush2.Empty, alternatingMask);
    }

    public static MaskedProcessor CreateAlternating(Brush2 a, Brush2 b)
    {
        return new MaskedProcessor(a, b, alternatingMask);
    }

    public static MaskedProcessor CreateColumnOne(Brush2 a)
    {
        return new MaskedProcessor(a, Brush2.Empty, columnOneMask);
    }

    public static MaskedProcessor CreateColumnOne(Brush2 a, Brush2 b)
    {
        return new MaskedProcessor(a, b, columnOneMask);
    }

    public static MaskedProcessor CreateColumnThree(Brush2 a)
    {
        return new MaskedProcessor(a, Brush2.Empty, columnThreeMask);
    }

    public static MaskedProcessor CreateColumnThree(Brush2 a, Brush2 b)
    {
        return new MaskedProcessor(a, b, columnThreeMask);
    }

    public static MaskedProcessor CreateRowOne(Brush2 a)
    {
        return new MaskedProcessor(a, Brush2.Empty, rowOneMask);
    }

    public static MaskedProcessor CreateRowOne(Brush2 a, Brush2 b)
    {
        return new MaskedProcessor(a, b, rowOneMask);
    }

    public static MaskedProcessor CreateReverseDiagonal(Brush2 a)
    {
        return new MaskedProcessor(a, Brush2.Empty, reverseDiagonalMask);
    }

    public static MaskedProcessor CreateReverseDiagonal(Brush2 a, Brush2 b)
    {
        return new MaskedProcessor(a, b, reverseDiagonalMask);
    }

    public static MaskedProcessor CreateIdentity(Brush2 a)
    {
        return new MaskedProcessor(a, Brush2.Empty, identityMask);
    }

    public static MaskedProcessor CreateIdentity(Brush2 a, Brush2 b)
    {
        return new MaskedProcessor(a, b, identityMask);
    }
}
