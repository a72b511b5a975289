/// <summary>
/// Text direction: LeftToRight is 0 and the default, and RightToLeft is 1.
/// </summary>
internal enum TextDirection3 : int
{
    LeftToRight = 0,

    RightToLeft = 1,
}
