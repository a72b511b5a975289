/// <summary>
/// Break kind, where the zero default value None means no break.
/// </summary>
internal enum BreakKind2 : int
{
    None = 0,
    Page = 1,
    Column = 2,
}
