/// <summary>
/// Side choice: None, Left or Right; None, at 0, is the default.
/// </summary>
internal enum Side
{
    None,
    Left,
    Right,
}
