/// <summary>
/// Resize rules tagged with the one-letter CMapInfo names "A", "B", "S" and "N".
/// </summary>
internal enum ResizeRule
{
    [CMapInfo("A", false)]
    Always = 0,
    [CMapInfo("B", false)]
    ContentTooBig = 1,
    [CMapInfo("S", false)]
    ContentTooSmall = 2,
    [CMapInfo("N", false)]
    Never = 3,
}
