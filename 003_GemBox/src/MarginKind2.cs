/// <summary>
/// Eight positioning bases, from Character at zero to OutsideMargin at seven.
/// </summary>
internal enum MarginKind2 : int
{
    Character = 0,
    Column = 1,
    Margin = 2,
    Page = 3,
    LeftMargin = 4,
    RightMargin = 5,
    InsideMargin = 6,
    OutsideMargin = 7,
}
