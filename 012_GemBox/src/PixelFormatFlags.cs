/// <summary>
/// Pixel format bits, each a distinct power of two, so they combine by OR.
/// </summary>
internal enum PixelFormatFlags
{
    None = 0x00000000,
    Palettized = 0x00000001,
    HasAlpha = 0x00000002,
    Premultiplied = 0x00000004,
    Has16BitChannels = 0x00000008,
    RgbOrder = 0x00000010,
}
