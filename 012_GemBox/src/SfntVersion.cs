/// <summary>
/// Font header version values as unsigned 32-bit numbers; TrueType is 0x00010000.
/// </summary>
internal enum SfntVersion : uint
{
    TrueType = 65536u,
    CFF = 1330926671u,
}
