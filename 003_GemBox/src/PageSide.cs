/// <summary>
/// Page side, with None as the zero default, or Left or Right.
/// </summary>
internal enum PageSide
{
    None = 0,
    Left = 1,
    Right = 2
}
