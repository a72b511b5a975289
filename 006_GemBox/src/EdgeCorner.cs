/// <summary>
/// Corners named by edge and side.
/// </summary>
internal enum EdgeCorner
{
    /// <summary>
    /// 0 names no corner; values 1 to 4 name the horizontal edge first, and 5 to 8 the vertical
    /// edge first.
    /// </summary>
    TopLeft = 1,
    TopRight = 2,
    BottomRight = 3,
    BottomLeft = 4,
    LeftTop = 5,
    RightTop = 6,
    RightBottom = 7,
    LeftBottom = 8
}
