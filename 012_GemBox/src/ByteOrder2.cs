/// <summary>
/// Selects big-endian (0) or little-endian (1) byte order.
/// </summary>
internal enum ByteOrder2
{
    BigEndian = 0,
    LittleEndian = 1,
}
