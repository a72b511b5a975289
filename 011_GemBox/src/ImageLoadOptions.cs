/// <summary>
/// Load options; None is 0, and the other values are single bits 1, 2 and 4, so they combine with
/// |.
/// </summary>
internal enum ImageLoadOptions
{
    None,
    Default    = 0x00000001,
    ReadToMemory    = 0x00000002,
    CacheDecoded    = 0x00000004,
}
