/// <summary>
/// Text direction, with Horizontal as the default, then Vertical or VerticalRotated.
/// </summary>
internal enum TextOrientation
{
    Horizontal = 0,
    Vertical = 1,
    VerticalRotated = 2
}
