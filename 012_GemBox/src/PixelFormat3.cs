/// <summary>
/// Byte-sized bit depths whose values equal their bits per pixel.
/// </summary>
internal enum PixelFormat3 : byte
{
    Pixel8 = 8,
    Pixel16 = 16,
    Pixel24 = 24,
    Pixel32 = 32,
}
