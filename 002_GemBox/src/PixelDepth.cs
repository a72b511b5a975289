/// <summary>
/// Pixel depths stored as short values equal to their bit counts, 24 or 32.
/// </summary>
internal enum PixelDepth : short {
	Pixel24 = 24,
	Pixel32 = 32,
}
