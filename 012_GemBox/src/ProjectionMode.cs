/// <summary>
/// Four sides in clockwise order starting from left.
/// </summary>
internal enum ProjectionMode
{
    Left = 0,
    Top = 1,
    Right = 2,
    Bottom = 3,
}
