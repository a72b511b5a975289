/// <summary>
/// Side of a page.
/// </summary>
internal enum PageSide
{
    /// <summary>
    /// None is 0, so an unset field means no side.
    /// </summary>
    None = 0,
    Left = 1,
    Right = 2
}
