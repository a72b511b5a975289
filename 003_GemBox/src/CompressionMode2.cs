/// <summary>
/// Compression codes stored as ushort, starting at 1, so zero has no member.
/// </summary>
internal enum CompressionMode2 : ushort
{
    None = 0x1,
    Horizontal = 0x2,
    FloatingPoint = 0x3
}
