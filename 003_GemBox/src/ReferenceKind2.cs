/// <summary>
/// Reference kinds: None is zero, four kinds run from one to four, and BadCellOrNamedRange is -1.
/// </summary>
internal enum ReferenceKind2 : int
{
    None = 0,
    Cell = 1,
    NamedRange = 2,
    Column = 3,
    Row = 4,
    BadCellOrNamedRange = -1,
}
