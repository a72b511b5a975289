/// <summary>
/// Zoom modes mapped by CMapInfo to one-letter codes; Unknown maps to null.
/// </summary>
internal enum PageZoomMode : int
{
    [CMapInfo(null, false)]
    Unknown = 0,
    [CMapInfo("H", false)]
    Horizontal = 1,
    [CMapInfo("V", false)]
    Vertical = 2,
    [CMapInfo("N", false)]
    None = 3,
}
