/// <summary>
/// Pixel formats packed into one int: the low byte is an ordinal from 1 to 14, bits 8 to 15 hold
/// bits per pixel, and the higher bits hold per-format flags. For example, Indexed8bpp is 3 | 8
/// &lt;&lt; 8 | 0x30000, which is 0x00030803, and (value &gt;&gt; 8) &amp; 0xFF yields 8.
/// </summary>
internal enum PixelFormat3
{
    Undefined     = 0X00000000,
    /// <summary>
    /// The (1 &lt;&lt; 16) term is already contained in 0x00030000, so all three indexed formats
    /// carry the same high bits, 0x30000.
    /// </summary>
    Indexed1bpp   = 1 | (1 << 8) | (1 << 16) | 0x00030000,
    Indexed4bpp   = 2 | (4 << 8) | (1 << 16) | 0x00030000,
    Indexed8bpp   = 3 | (8 << 8) | (1 << 16) | 0x00030000,
    GrayScale16bpp = 4 | (16 << 8) | (0 << 16) | 0x00100000,
    RGB55516bpp   = 5 | (16 << 8) | (0 << 16) | 0x00020000,
    RGB56516bpp   = 6 | (16 << 8) | (0 << 16) | 0x00020000,
    ARGB155516bpp = 7 | (16 << 8) | (0 << 16) | 0x00060000,
    RGB24bpp     = 8 | (24 << 8) | (0 << 16) | 0x00020000,
    RGB32bpp      = 9 | (32 << 8) | (0 << 16) | 0x00020000,
    ARGB32bpp     = 10 | (32 << 8) | (0 << 16) | 0x00260000,
    PARGB32bpp    = 11 | (32 << 8) | (0 << 16) | 0x000E0000,
    RGB48bpp     = 12 | (48 << 8) | (0 << 16) | 0x00100000,
    ARGB64bpp     = 13 | (64 << 8) | (0 << 16) | 0x00340000,
    PARGB64bpp    = 14 | (64 << 8) | (0 << 16) | 0x001A0000,
}
