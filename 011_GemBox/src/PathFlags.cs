/// <summary>
/// Path point flags stored in a byte, with bit values 1, 2 and 8, so they combine with |.
/// </summary>
internal enum PathFlags : byte
{
    DashMode = 0x1,
    PathMarker = 0x2,
    CloseSubpath = 0x8,
}
