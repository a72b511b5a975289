/// <summary>
/// Eight anchoring kinds numbered 0 to 7, where Line is the zero default.
/// </summary>
internal enum ParagraphKind : int
{
    Line = 0,
    Margin = 1,
    Page = 2,
    Paragraph = 3,
    TopMargin = 4,
    BottomMargin = 5,
    InsideMargin = 6,
    OutsideMargin = 7,
}
