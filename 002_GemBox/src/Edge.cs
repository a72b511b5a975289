/// <summary>
/// Names the sides, the two diagonals and the horizontal and vertical lines, numbered 0 to 7.
/// </summary>
internal enum Edge : int
{
    Left = 0,
    Top = 1,
    Right = 2,
    Bottom = 3,
    DiagonalUp = 4,
    DiagonalDown = 5,
    Horizontal = 6,
    Vertical = 7,
}
