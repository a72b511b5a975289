/// <summary>
/// Four edges with fixed values: Top 0, Bottom 1, Left 2, Right 3.
/// </summary>
internal enum Edge2
{
    Top = 0,
    Bottom = 1,
    Left = 2,
    Right = 3
}
