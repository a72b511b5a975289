/// <summary>
/// Rectangle corners: the bottom pair is 0 and 1, the top pair 2 and 3.
/// </summary>
internal enum Corner
{
    BottomLeft = 0,
    BottomRight = 1,
    TopLeft = 2,
    TopRight = 3,
}
