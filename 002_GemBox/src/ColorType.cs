/// <summary>
/// Pixel color layouts stored as bytes. The numbering skips 1 and 5, so the values are not
/// contiguous.
/// </summary>
internal enum ColorType : byte {
	Grayscale = 0,
	Rgb = 2,
	Palette = 3,
	GrayscaleWithAlpha = 4,
	RgbWithAlpha = 6,
}
