/// <summary>
/// Rotation in degrees written as hex: 0x5A is 90, 0xB4 is 180 and 0x10E is 270.
/// </summary>
internal enum Rotation2
{
    None   = 0x0,
    Rotate90 = 0x5A,
    Rotate180  = 0xB4,
    Rotate270 = 0x10E
}
