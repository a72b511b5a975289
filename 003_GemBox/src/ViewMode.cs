/// <summary>
/// View modes where only Details, Tile and Hidden carry one-letter ValueLabel codes; Custom has a
/// null label, and the last four members have no ValueLabel.
/// </summary>
internal enum ViewMode : int
{
    [ValueLabel(null, false)]
    Custom = 0,
    [ValueLabel("D", false)]
    Details = 1,
    [ValueLabel("T", false)]
    Tile = 2,
    [ValueLabel("H", false)]
    Hidden = 3,
    FilmStrip = 4,
    FreeForm = 5,
    Linear = 6,
    Tree = 7,
}
