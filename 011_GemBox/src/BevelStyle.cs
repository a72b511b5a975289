/// <summary>
/// Lists bevel placements: center, inset, left, outset and right, with Center as zero.
/// </summary>
internal enum BevelStyle
{
    Center = 0,
    Inset = 1,
    Left = 2,
    Outset = 3,
    Right = 4,
}
