/// <summary>
/// Page ordering: none, down then over, or over then down.
/// </summary>
internal enum PageOrder
{
    None = 0,
    DownThenOver = 1,
    OverThenDown = 2,
}
