/// <summary>
/// Vertical alignment: Top, Center, Bottom, implicitly numbered 0 to 2.
/// </summary>
internal enum VerticalAlignment
{
    Top,
    Center,
    Bottom,
}
