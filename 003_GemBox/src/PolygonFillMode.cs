/// <summary>
/// GDI polygon fill modes numbered from 1, so zero has no member.
/// </summary>
internal enum PolygonFillMode
{
    ALTERNATE = 1,
    WINDING = 2
}
