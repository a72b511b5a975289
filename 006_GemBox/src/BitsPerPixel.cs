/// <summary>
/// Pixel bit depths whose numeric values equal the bit count, stored as short.
/// </summary>
internal enum BitsPerPixel : short
{
	Pixel1 = 1,
	Pixel4 = 4,
	Pixel8 = 8,
	Pixel16 = 16,
	Pixel24 = 24,
	Pixel32 = 32
}
