/// <summary>
/// Horizontal side: None is zero and the default, then Left and Right.
/// </summary>
internal enum HorizontalSide
{
    None = 0,
    Left = 1,
    Right = 2,
}
