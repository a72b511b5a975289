/// <summary>
/// Paragraph alignment, valued from Left at 0 to Justify at 3.
/// </summary>
internal enum TextAlignment2
{
    Left,
    Center,
    Right,
    Justify,
}
