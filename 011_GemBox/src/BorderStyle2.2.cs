/// <summary>
/// Names image color layouts as the byte values 0, 2, 3, 4 and 6. Any other byte still casts, but
/// to an unnamed value.
/// </summary>
internal enum BorderStyle2 : byte
{
	Grayscale = 0,

	Rgb = 2,

	Palette = 3,

	GrayscaleWithAlpha = 4,

	RgbWithAlpha = 6,
}
