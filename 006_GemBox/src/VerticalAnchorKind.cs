/// <summary>
/// What a vertical position is relative to.
/// </summary>
internal enum VerticalAnchorKind
{
    /// <summary>
    /// Line is 0, so an unset value anchors to the line.
    /// </summary>
    Line = 0,
    Margin = 1,
    Page = 2,
    Paragraph = 3,
    TopMargin = 4,
    BottomMargin = 5,
    InsideMargin = 6,
    OutsideMargin = 7
}
