/// <summary>
/// Horizontal alignment; Right is 1 and Center is 2, so the values don't follow left-center-right
/// order.
/// </summary>
internal enum HorizontalAlignment2
{
    Left,
    Right,
    Center
}
