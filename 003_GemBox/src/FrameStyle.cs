/// <summary>
/// Frame placements Center, Inset, Left, Outset and Right, in that order from zero.
/// </summary>
internal enum FrameStyle : int
{
    Center = 0,
    Inset = 1,
    Left = 2,
    Outset = 3,
    Right = 4,
}
