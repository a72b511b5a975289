/// <summary>
/// Text direction: left-to-right, right-to-left, or Auto.
/// </summary>
internal enum TextDirection
{
    LeftToRight = 0,
    RightToLeft = 1,
    Auto = 2,
}
