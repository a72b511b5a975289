/// <summary>
/// Unsigned 32-bit CoreFoundation string encoding constants for UTF-8 and little-endian UTF-16.
/// </summary>
internal enum CFStringEncodingKind : uint
{
    kCFStringEncodingUTF8 = 134217984u,
    kCFStringEncodingUTF16LE = 335544576u,
}
