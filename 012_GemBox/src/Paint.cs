/// <summary>
/// Painting direction: LeftToRight is zero and the default, RightToLeft is one.
/// </summary>
internal enum Paint
{
    LeftToRight = 0,
    RightToLeft = 1,
}
