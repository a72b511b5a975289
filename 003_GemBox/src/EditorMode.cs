/// <summary>
/// Editor mode, with None as the zero default, then Page or Column.
/// </summary>
internal enum EditorMode
{
    None = 0,
    Page = 1,
    Column = 2
}
