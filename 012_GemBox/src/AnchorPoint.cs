/// <summary>
/// Names three anchor choices: left or top, right or bottom, or both.
/// </summary>
internal enum AnchorPoint
{
    LeftOrTop = 0,
    RightOrBottom = 1,
    Both = 2,
}
