/// <summary>
/// Three canvas orientations: horizontal, vertical, and vertical rotated, numbered 0–2.
/// </summary>
internal enum Canvas
{
    Horizontal,
    Vertical,
    VerticalRotated
}
