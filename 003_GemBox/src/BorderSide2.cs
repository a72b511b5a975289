/// <summary>
/// Four border sides, numbered from zero in the order Bottom, Left, Right, Top.
/// </summary>
internal enum BorderSide2
{
    Bottom,
    Left,
    Right,
    Top
}
