/// <summary>
/// Split side: left or top, right or bottom, or both; LeftOrTop is zero.
/// </summary>
internal enum SplitDirection : int
{
    LeftOrTop = 0,
    RightOrBottom = 1,
    Both = 2,
}
