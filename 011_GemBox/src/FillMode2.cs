/// <summary>
/// Polygon fill rule with GDI values: ALTERNATE (even-odd) is 1 and WINDING (nonzero) is 2.
/// </summary>
internal enum FillMode2
{
    ALTERNATE = 0x0001,
    WINDING = 0x0002
}
