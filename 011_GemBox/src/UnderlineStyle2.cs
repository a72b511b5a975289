/// <summary>
/// Underline styles: none, single, words, dotted, dashed mixes and double.
/// </summary>
internal enum UnderlineStyle2
{
    None = 0,
    Single = 1,
    Words = 2,
    Dotted = 3,
    Dash = 4,
    DotDash = 5,
    DotDotDash = 6,
    Double = 7,
}
