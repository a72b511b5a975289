/*
 * Declares layout enums for fixed-document structure: paragraph alignment, single, double or
 * triple border lines, line spacing rules, and the edge, inside line or diagonal a single border
 * occupies.
 */
namespace External.Fixed.Structure
{
    internal enum Align
    {
        Start,
        Center,
        End,
        Justify
    }
    internal enum BorderStyle
    {
        None,
        Single,
        Double,
        Triple
    }
    internal enum LineSpaceType
    {
        Multiple,
        Exactly,
        AtLeast
    }
    internal enum SingleBorderType
    {
        Left,
        Top,
        Right,
        Bottom,
        InsideHorizontal,
        InsideVertical,
        DiagonalDown,
        DiagonalUp
    }
}
