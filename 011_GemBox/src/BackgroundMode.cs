/// <summary>
/// Whether the background is cleared or kept; Clear is the default.
/// </summary>
internal enum BackgroundMode
{
    Clear       = 0,
    Preserve    = 1,
}
