/// <summary>
/// Placement choice whose values each serve either the horizontal or the vertical axis.
/// </summary>
internal enum Alignment : int
{
    LeftOrTop = 0,
    RightOrBottom = 1,
    Both = 2,
}
