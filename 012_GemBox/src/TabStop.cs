/// <summary>
/// Four tab stop alignments: left, right, center and justify.
/// </summary>
internal enum TabStop
{
    Left = 0,
    Right = 1,
    Center = 2,
    Justify = 3,
}
