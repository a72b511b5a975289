/// <summary>
/// Four kinds of hull point: down, up, corner and dummy corner.
/// </summary>
internal enum HullPointKind
{
    Down = 0,
    Up = 1,
    Corner = 2,
    CornerDummy = 3,
}
