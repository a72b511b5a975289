/// <summary>
/// Contour states; Open is zero, so a default value reads as Open.
/// </summary>
internal enum ContourState : int
{
    Open = 0,
    Closed = 1,
    Mixed = 2,
}
