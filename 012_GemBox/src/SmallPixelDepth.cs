/// <summary>
/// 16-bit enum of 24 or 32 bits per pixel, with values equal to the depths.
/// </summary>
internal enum SmallPixelDepth : short
{
    Pixel24 = 24,
    Pixel32 = 32,
}
