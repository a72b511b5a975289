/// <summary>
/// Pixel bit depth, stored in a byte, where each value equals its bit count.
/// </summary>
internal enum ColorDepth : byte
{
    Pixel8 = 8,
    Pixel16 = 16,
    Pixel24 = 24,
    Pixel32 = 32,
}
