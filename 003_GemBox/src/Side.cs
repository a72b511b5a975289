/// <summary>
/// Four sides in clockwise order starting at Left, numbered 0 to 3.
/// </summary>
internal enum Side
{
    Left,
    Top,
    Right,
    Bottom
}
