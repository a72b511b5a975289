/// <summary>
/// Byte bit flags where 0x4 is skipped, so DashMode | CloseSubpath is 9.
/// </summary>
internal enum PathFlags : byte
{
    DashMode = 0x1,
    PathMarker = 0x2,
    CloseSubpath = 0x8
}
