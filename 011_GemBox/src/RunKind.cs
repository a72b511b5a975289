/// <summary>
/// Run kinds; Line is the zero default, followed by Margin, Page, Paragraph and four specific
/// margin kinds.
/// </summary>
internal enum RunKind : int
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
