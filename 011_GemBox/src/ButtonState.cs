/// <summary>
/// Three visual button states; Normal, at 0, is the default.
/// </summary>
internal enum ButtonState
{
    Normal,
    Rollover,
    Down,
}
